/*
 * Runs an update check when the WPF app starts. VersionCheckService fetches the latest release,
 * and only when one comes back and is newer does an UpdateNotificationWindow open, built from a
 * copy with null fields defaulted. Every other outcome, including any exception, calls Shutdown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Smart_Tool_Updata.Services;
using Smart_Tool_Updata.Models;

namespace Smart_Tool_Updata
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The override must be async void, so CheckForUpdatesAsync catches its own exceptions.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            
            // 启动时检测更新
            await CheckForUpdatesAsync();
        }

        /// <summary>
        /// 检测是否有新版本可用
        /// </summary>
        private async Task CheckForUpdatesAsync()
        {
            var versionService = new VersionCheckService();
            
            try
            {
                var latestVersion = await versionService.GetLatestVersionAsync();
                
                // A null result means nothing to compare, so it is handled the same as no update.
                if (latestVersion != null && versionService.IsUpdateAvailable(latestVersion))
                {
                    // 有新版本，显示更新提示窗口
                    var updateInfo = new UpdateInfo
                    {
                        Version = latestVersion.Version ?? "未知版本",
                        DownloadUrl = latestVersion.DownloadUrl ?? "",
                        ReleaseNotes = latestVersion.ReleaseNotes ?? new List<string>(),
                        Mandatory = latestVersion.Mandatory
                    };
                    
                    var updateWindow = new UpdateNotificationWindow(updateInfo);
                    // App.xaml sets no StartupUri, so this notice is the only window the app
                    // opens.
                    MainWindow = updateWindow;
                    updateWindow.Show();
                }
                else
                {
                    // 无更新，直接关闭并退出
                    Shutdown();
                }
            }
            catch (Exception)
            {
                // 检测失败，直接关闭并退出
                Shutdown();
            }
            finally
            {
                // Runs on the update, no-update and failure paths alike.
                versionService.Dispose();
            }
        }
    }
}
