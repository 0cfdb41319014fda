using System;

namespace Engine
{
    /// <summary>
    /// 圖形驗證碼的結果模型。
    /// </summary>
    public class CaptchaResult
    {
        /// <summary>
        /// 獲取或設置驗證碼。
        /// </summary>
        public string? CaptchaCode { get; set; }

        /// <summary>
        /// 獲取或設置圖形驗證碼的二進制數據。
        /// </summary>
        public byte[]? CaptchaByteData { get; set; }

        /// <summary>
        /// 將圖形驗證碼的二進制數據轉換為Base64字符串，用於Web頁面展示。
        /// </summary>
        public string CaptchBase64Data => Convert.ToBase64String(CaptchaByteData);

        /// <summary>
        /// 獲取或設置驗證碼生成的時戳。
        /// </summary>
        public DateTime Timestamp { get; set; }
    }
}
