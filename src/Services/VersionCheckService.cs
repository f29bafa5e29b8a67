/*
 * Fetches the latest release description as JSON and compares it with a fixed current version.
 * GetLatestVersionAsync reads from the VERSION_URL environment variable if it is set, or else from
 * the built-in address, deserializes into VersionInfo and strips backticks and spaces from the
 * download address, returning null on any failure. IsUpdateAvailable takes that result and returns
 * true only for a parsable version strictly above the current one. One HttpClient serves every
 * call until Dispose.
 */
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using System;
using System.Diagnostics;
using Smart_Tool_Updata.Models;

namespace Smart_Tool_Updata.Services
{
    public class VersionCheckService
    {
        private readonly HttpClient _httpClient;
        
        /// <summary>
        /// Gitee raw地址，用于获取最新版本信息
        /// </summary>
        private const string VERSION_URL = "https://gitee.com/dalvoria/smart-tool/raw/master/violet.json";

        /// <summary>
        /// 当前应用程序版本
        /// </summary>
        private const string CURRENT_VERSION = "3.2.0";

        /// <summary>
        /// 构造函数，初始化HttpClient
        /// </summary>
        public VersionCheckService()
        {
            _httpClient = new HttpClient();
            // A request slower than 10 seconds throws, which the catch in GetLatestVersionAsync
            // turns into null.
            _httpClient.Timeout = TimeSpan.FromSeconds(10);
        }

        /// <summary>
        /// 获取最新版本信息
        /// </summary>
        public async Task<VersionInfo> GetLatestVersionAsync()
        {
            try
            {
                // 环境变量 VERSION_URL 已设置时，从该地址获取
                var response = await _httpClient.GetStringAsync(Environment.GetEnvironmentVariable("VERSION_URL") ?? VERSION_URL);
                var versionInfo = JsonSerializer.Deserialize<VersionInfo>(response, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                
                // 清理下载URL中的反引号和空格
                if (versionInfo != null && !string.IsNullOrEmpty(versionInfo.DownloadUrl))
                {
                    versionInfo.DownloadUrl = versionInfo.DownloadUrl.Trim().Trim('`').Trim();
                }
                
                return versionInfo;
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"获取版本信息失败: {ex.Message}");
                // Network, timeout and JSON errors all end here, and IsUpdateAvailable treats the
                // null as no update.
                return null;
            }
        }

        /// <summary>
        /// 检查是否有新版本可用
        /// </summary>
        public bool IsUpdateAvailable(VersionInfo latestVersion)
        {
            if (latestVersion == null || string.IsNullOrEmpty(latestVersion.Version))
                return false;

            // 按版本号比较，允许 v 前缀，缺省的版本段按 0 计；无法解析的版本不算新版本
            if (!Version.TryParse(latestVersion.Version.Trim().TrimStart('v', 'V'), out var latest))
                return false;

            static Version Normalize(Version v) => new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
            return Normalize(latest) > Normalize(Version.Parse(CURRENT_VERSION));
        }

        /// <summary>
        /// 获取当前版本号
        /// </summary>
        public string GetCurrentVersion()
        {
            return CURRENT_VERSION;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            _httpClient?.Dispose();
        }
    }
}
