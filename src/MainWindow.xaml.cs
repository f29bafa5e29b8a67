/*
 * Shows an update prompt for one UpdateInfo. The constructor stores the info, and the Loaded
 * handler fills the version text and release notes, hides the dismiss buttons for mandatory
 * updates and plays a fade-and-scale entrance. The close and remind-later buttons both fade the
 * window out before closing it. The update-now button cleans the download address, accepts it only
 * as an absolute http or https address, opens it through the shell and closes the window, showing
 * a message box on failure. Pressing the left mouse button on the window drags it.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Smart_Tool_Updata
{
    public partial class UpdateNotificationWindow : Window
    {
        /// <summary>
        /// 更新信息模型
        /// </summary>
        private UpdateInfo _updateInfo;

        /// <summary>
        /// 初始化更新通知窗口
        /// </summary>
        /// <param name="updateInfo">更新信息</param>
        public UpdateNotificationWindow(UpdateInfo updateInfo)
        {
            InitializeComponent();
            // The Loaded handler reads members of this field directly, so the argument is expected
            // to be non-null.
            _updateInfo = updateInfo;
            
            // 设置窗口加载完成后的初始化
            Loaded += UpdateNotificationWindow_Loaded;
        }

        /// <summary>
        /// 窗口加载完成事件处理
        /// </summary>
        private void UpdateNotificationWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // 设置窗口内容
            VersionText.Text = $"v{_updateInfo.Version}";
            // The release notes list is handed to the control as its item source rather than
            // copied into it.
            ReleaseNotesList.ItemsSource = _updateInfo.ReleaseNotes;

            // 强制更新时不提供稍后更新和关闭
            if (_updateInfo.Mandatory)
            {
                // Collapsed, unlike Hidden, also gives up the buttons' layout space, so of these
                // three buttons only update-now remains.
                RemindLaterButton.Visibility = Visibility.Collapsed;
                CloseButton.Visibility = Visibility.Collapsed;
            }

            // 添加进入动画效果
            AnimateWindow();
        }

        /// <summary>
        /// 窗口动画效果
        /// </summary>
        private void AnimateWindow()
        {
            // 确保在UI线程上执行动画
            if (!Dispatcher.CheckAccess())
            {
                // Invoke blocks until the call has run on the UI thread, and the return stops this
                // call from running the animation a second time.
                Dispatcher.Invoke(AnimateWindow);
                return;
            }

            // 初始状态设为透明
            this.Opacity = 0;
            
            // 设置缩放变换
            MainContainer.RenderTransform = new System.Windows.Media.ScaleTransform(0.95, 0.95);
            // The origin at the centre makes the 0.95 scale shrink toward the middle instead of
            // toward the top-left corner.
            MainContainer.RenderTransformOrigin = new Point(0.5, 0.5);

            // 创建动画
            var fadeIn = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(300));
            // The 400 ms scale outlasts the 300 ms fade, so the content is still settling to full
            // size after it is fully opaque.
            var scaleUp = new DoubleAnimation(0.95, 1, TimeSpan.FromMilliseconds(400));

            // 应用动画
            this.BeginAnimation(OpacityProperty, fadeIn);
            // One scaleUp animation drives both axes, so width and height grow together from 0.95
            // to 1.
            MainContainer.RenderTransform.BeginAnimation(System.Windows.Media.ScaleTransform.ScaleXProperty, scaleUp);
            MainContainer.RenderTransform.BeginAnimation(System.Windows.Media.ScaleTransform.ScaleYProperty, scaleUp);
        }

        /// <summary>
        /// 关闭按钮点击事件处理
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing goes through the fade-out, so the window disappears 200 ms after the click
            // instead of at once.
            CloseWithAnimation();
        }

        /// <summary>
        /// 稍后更新按钮点击事件处理
        /// </summary>
        private void RemindLaterButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWithAnimation();
        }

        /// <summary>
        /// 立即更新按钮点击事件处理
        /// </summary>
        private void UpdateNowButton_Click(object sender, RoutedEventArgs e)
        {
            // A null address becomes an empty string, which fails the Uri check, so it reaches the
            // message box instead of the shell.
            try
            {
                // 清理URL中的反引号和空格
                string downloadUrl = _updateInfo.DownloadUrl?.Trim().Trim('`').Trim() ?? string.Empty;

                // 只允许打开网页链接
                if (!Uri.TryCreate(downloadUrl, UriKind.Absolute, out Uri uri) ||
                    (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                {
                    // The catch block below turns this into the error message box, and the window
                    // stays open.
                    throw new InvalidOperationException("下载链接无效");
                }
                
                // 打开下载链接
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    FileName = downloadUrl,
                    UseShellExecute = true
                });
                
                // 关闭窗口
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"无法打开下载链接: {ex.Message}", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// 带淡出动画关闭窗口
        /// </summary>
        private void CloseWithAnimation()
        {
            var fadeOut = new DoubleAnimation(1, 0, TimeSpan.FromMilliseconds(200));
            // Close is called only when the 200 ms fade has finished, so the window is transparent
            // by the time it closes.
            fadeOut.Completed += (s, e) => this.Close();
            this.BeginAnimation(OpacityProperty, fadeOut);
        }

        /// <summary>
        /// 窗口拖动事件处理
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove must be called while the left button is held, which this override
            // guarantees; the base handler runs first.
            this.DragMove();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
