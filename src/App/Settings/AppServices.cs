using System.IO;
using App.Images;
using Configuration;

namespace App.Settings
{
    /// <summary>
    /// 起動時に作られる共通サービス
    /// </summary>
    internal static class AppServices
    {
        /// <summary>
        /// 起動中の経過表示
        /// </summary>
        public interface ISplash
        {
            void Info(string text);
        }

        /// <summary>
        /// 設定の保存先 (user/settings.xml)
        /// </summary>
        public static SettingsBinder StateStore;

        /// <summary>
        /// ウィンドウ状態の保存先（設定と同じファイル）
        /// </summary>
        public static SettingsBinder WindowStateStore;

        /// <summary>
        /// ユーザ設定
        /// </summary>
        public static UserSettings Settings;

        /// <summary>
        /// カード画像
        /// </summary>
        public static ImageLoader CardImages;

        /// <summary>
        /// 経過表示（無ければnull）
        /// </summary>
        public static ISplash Splash;

        /// <summary>
        /// サービスを作る
        /// </summary>
        public static void Initialize()
        {
            StateStore = new XmlSettingsStore(Path.Combine(AppPaths.UserDirectory, "settings.xml"));
            StateStore.AddEntryProvider<ControlEntryProvider>();
            WindowStateStore = StateStore;
            Settings = new UserSettings(StateStore);
            CardImages = new ImageLoader();
        }
    }
}
