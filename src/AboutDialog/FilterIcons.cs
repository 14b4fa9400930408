/*
 * Holds one shared ImageList of three filter bullet icons, loaded from the component's resources,
 * and hands them out by kind. The instance is created on first use through a nested holder class,
 * and GetIcon indexes the list by the IconKind value.
 */
#region コンポーネント //

namespace AboutDialog
{
    public class FilterIcons : System.ComponentModel.Component
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created with components as its container, so disposing the container also disposes the
        /// image list.
        /// </summary>
        private System.Windows.Forms.ImageList _FilterIcon;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterIcons));
            this._FilterIcon = new System.Windows.Forms.ImageList(this.components);
            // 
            // _FilterIcon
            // 
            this._FilterIcon.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_FilterIcon.ImageStream")));
            this._FilterIcon.TransparentColor = System.Drawing.Color.Transparent;

            this._FilterIcon.Images.SetKeyName(0, "bullet_blue.png");
            this._FilterIcon.Images.SetKeyName(1, "bullet_blue_collapse.png");
            this._FilterIcon.Images.SetKeyName(2, "bullet_blue_expand.png");
        }

        #endregion

        #region インスタンス //

        public static FilterIcons Instance
        {
            get
            {
                return InstanceHolder.Instance;
            }
        }

        private FilterIcons()
        {
            this.InitializeComponent();
        }

        private FilterIcons(System.ComponentModel.IContainer container)
        {
            // Adding itself to the container first means that disposing the container disposes
            // this component along with the others.
            container.Add(this);
            this.InitializeComponent();
        }

        #endregion

        #region パブリックメソッド //

        /// <summary>
        /// The index is the enum value, so IconKind must match the image order set in
        /// InitializeComponent.
        /// </summary>
        public System.Drawing.Image GetIcon(IconKind kind)
        {
            return this._FilterIcon.Images[(int)kind];
        }

        #endregion

        #region 子クラス //

        /// <summary>
        /// The nested holder creates the single instance the first time Instance is read.
        /// </summary>
        private class InstanceHolder
        {
            /// <summary>
            /// The runtime runs a static readonly initializer once, even if several threads read
            /// Instance at the same time.
            /// </summary>
            public static readonly FilterIcons Instance =
                new FilterIcons();
        }

        public enum IconKind : int
        {
            /// <summary>
            /// Values 0 to 2 line up with the keys bullet_blue, bullet_blue_collapse and
            /// bullet_blue_expand, so a new kind needs a matching image at that position in the
            /// stream.
            /// </summary>
            Plain = 0,
            Collapse = 1,
            Expand = 2,
        }

        #endregion
    }
}

#endregion
