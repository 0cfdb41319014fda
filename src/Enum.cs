/*
 * Declares DataType, an enumeration with two members, Hexa and Base64.
 */
using System;

namespace Engine
{
    #region AI Enum
    public enum DataType
    {
        Hexa,
        Base64
    }
    #endregion
}
