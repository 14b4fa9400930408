/*
 * Holds the user's settings and per-column display settings, loaded and saved through a
 * SettingsBinder. The constructor creates an empty Columns map and then loads this object's
 * persisted fields under "UserSetting". ApplyColumns registers grid columns by header text,
 * loading each column's saved state once under "UserSetting_" plus its name, and sets each
 * column's visibility from that state. Save writes the same keys back and only then raises
 * Changed, so subscribers see the stored state.
 */
using System.Collections.Generic;

#region ユーザ設定 //

namespace App.Settings
{
    partial class UserSettings
    {
        #region プロパティ //

        /// <summary>
        /// 学年別フリガナレベル
        /// </summary>
        [global::Configuration.Persist("KanaGakunen")]
        public int KanaGakunen;

        #endregion

        #region イベント定義 //

        /// <summary>
        /// ユーザ設定が操作された際の発行イベント
        /// </summary>
        public event System.EventHandler Changed;

        private void OnChanged(System.EventArgs e)
        {
            // Skips the call when nothing has subscribed.
            if (Changed != null)
                Changed
                    .Invoke(this, e);
        } // end of method

        #endregion

        #region パブリックメソッド //

        #region カラム設定

        /// <summary>
        /// 表示項目設定
        /// </summary>
        public Dictionary<string, ColumnSetting> Columns
        {
            get;
            private set;
        }

        /// <summary>
        /// 一覧のカラムを表示項目設定に登録し (初回はセーブ内容を読込)、表示状態を設定に合わせます。
        /// </summary>
        public void ApplyColumns(System.Windows.Forms.DataGridViewColumn[] columns)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                ColumnSetting setting;

                // Columns are keyed by header text, so a header that is already registered keeps
                // its in-memory setting and is not reloaded, and two columns with the same header
                // text share one setting.
                if (!this.Columns.TryGetValue(columns[i].HeaderText, out setting))
                {
                    setting = new ColumnSetting();
                    setting.Name = columns[i].HeaderText;
                    // Order is the column's position in the first array it was registered from.
                    setting.Order = i;
                    // The setting is loaded before it is added, so the stored values are in place
                    // for the visibility step below.
                    this.dataStorage.LoadSettings(setting, "UserSetting_" + setting.Name);
                    this.Columns.Add(setting.Name, setting);
                }

                // This runs for both new and known headers, so every call re-applies the current
                // selection to the grid.
                columns[i].Visible = setting.Selected;
            }
        }

        #endregion

        /// <summary>
        /// ユーザ設定をセーブし、変更を通知します。
        /// </summary>
        public void Save()
        {
            this.dataStorage.SaveSettings(this, "UserSetting");

            // Each key matches the one ApplyColumns loads from, so saved columns are found again
            // on the next load.
            foreach (ColumnSetting setting in this.Columns.Values)
                this.dataStorage.SaveSettings(setting, "UserSetting_" + setting.Name);

            this.OnChanged(System.EventArgs.Empty);
        }

        #endregion
    }
}
#endregion

#region ユーザ設定ごとのアクティブ設定 //

namespace App.Settings
{
    partial class UserSettings
    {
        #region プロパティ定義 (ファイル未保存) //

        private global::Configuration.SettingsBinder dataStorage;

        #endregion

        #region コンストラクタ //

        public UserSettings(global::Configuration.SettingsBinder dataStorage)
        {
            this.dataStorage = dataStorage;

            this.Columns =
                new Dictionary<string, ColumnSetting>();

            // Columns already exists at this point, and the key is the same one Save writes.
            this.dataStorage.LoadSettings(this, "UserSetting");
        }

        #endregion

        #region 子クラス //

        public class ColumnSetting
        {
            #region プロパティ //

            /// <summary>
            /// カラム名称
            /// </summary>
            public string Name;
            public int Level;
            /// <summary>
            /// 表示対象として選択されているかどうか
            /// </summary>
            [global::Configuration.Persist("Selected", true)]
            public bool Selected;
            /// <summary>
            /// 表示順位
            /// </summary>
            public int Order;

            #endregion
            #region オーバーライド メソッド //

            public override string ToString()
            {
                return this.Name;
            }

            #endregion
        }

        #endregion
    }
}
#endregion
