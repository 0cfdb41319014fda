/*
 * Runs a command string through /bin/bash -c and returns whatever the process wrote to standard
 * output, waiting for the output stream to close and the process to exit before returning.
 */
using System;
using System.Diagnostics;

namespace Engine
{
    /// <summary>
    /// Bash 命令實用工具類別。
    /// </summary>
    public class BashUtil
    {
        /// <summary>
        /// 執行指定的 Bash 命令並回傳結果。
        /// </summary>
        /// <param name="cmd">要執行的 Bash 命令字串。</param>
        /// <returns>命令的輸出結果字串。</returns>
        public string Bash(string cmd)
        {
            // Only double quotes are escaped, so the command can sit inside the double-quoted -c
            // argument without ending it early.
            string escapedArgs = cmd.Replace("\"", "\\\"");

            using Process? process = new()
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = "/bin/bash",
                    Arguments = $"-c \"{escapedArgs}\"",    // 執行的命令
                    RedirectStandardOutput = true,  // 重定向輸出
                    UseShellExecute = false,
                    CreateNoWindow = true,
                }
            };

            // 啟動進程
            process.Start();

            // 讀取輸出
            string result = process.StandardOutput.ReadToEnd();

            // 等待進程結束
            process.WaitForExit();

            return result;
        }
    }
}
