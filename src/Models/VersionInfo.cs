using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Smart_Tool_Updata.Models
{
    /// <summary>
    /// 版本信息模型类
    /// </summary>
    public class VersionInfo
    {
        /// <summary>
        /// 版本号
        /// </summary>
        [JsonPropertyName("version")]
        public string Version { get; set; } = string.Empty;

        /// <summary>
        /// 更新内容列表
        /// </summary>
        [JsonPropertyName("releaseNotes")]
        public List<string> ReleaseNotes { get; set; } = new List<string>();

        /// <summary>
        /// 下载地址
        /// </summary>
        [JsonPropertyName("downloadUrl")]
        public string DownloadUrl { get; set; } = string.Empty;

        /// <summary>
        /// 是否强制更新
        /// </summary>
        [JsonPropertyName("mandatory")]
        public bool Mandatory { get; set; } = false;

        /// <summary>
        /// 发布日期
        /// </summary>
        [JsonPropertyName("releaseDate")]
        public string ReleaseDate { get; set; } = string.Empty;
    }
}
