/*
 * Builds a four-character code, drawing each character independently with a cryptographic random
 * generator from a fixed set of 29 digits and uppercase letters.
 */
using System.Security.Cryptography;
using System.Text;

namespace Engine
{
    /// <summary>
    /// 驗證碼生成器。
    /// </summary>
    public static class Captcha
    {
        // 不包含I,i,l,1這種容易混淆的字元
        private const string Letters = "2346789ABCDEFGHJKLMNPRTUVWXYZ";

        /// <summary>
        /// 產生一個隨機的驗證碼。
        /// </summary>
        /// <returns>隨機驗證碼字串</returns>
        public static string GenerateCaptchaCode()
        {
            int letterLength = Letters.Length;
            StringBuilder stringBuilder = new StringBuilder();
            // GetInt32 excludes its upper bound Letters.Length, so every index falls in 0 to 28,
            // and the loop fixes the length at 4.
            for (int i = 0; i < 4; i++)
            {
                //生成验证码字符
                int index = RandomNumberGenerator.GetInt32(letterLength);
                stringBuilder.Append(Letters[index]);
            }
            return stringBuilder.ToString();
        }

    }
}
