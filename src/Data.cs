/*
 * Declares Data, a value type carrying one public message string.
 */
using System.Runtime.Serialization.Json;

namespace Engine
{
    public struct Data
    {
        public string message;
    }
}
