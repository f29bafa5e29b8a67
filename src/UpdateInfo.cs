using System;
using System.Collections.Generic;

namespace Smart_Tool_Updata
{
    /// <summary>
    /// 更新信息模型类
    /// </summary>
    public class UpdateInfo
    {
        /// <summary>
        /// 版本号
        /// </summary>
        public string Version { get; set; } = string.Empty;

        /// <summary>
        /// 下载地址
        /// </summary>
        public string DownloadUrl { get; set; } = string.Empty;

        /// <summary>
        /// 更新内容列表
        /// </summary>
        public List<string> ReleaseNotes { get; set; } = new List<string>();

        /// <summary>
        /// 是否强制更新
        /// </summary>
        public bool Mandatory { get; set; }
    }
}
