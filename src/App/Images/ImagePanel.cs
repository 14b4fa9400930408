using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App.Settings;

namespace App.Images
{
    /// <summary>
    /// Collects a card's images one at a time from AppServices.Cards and draws the selected one
    /// scaled to fit. Hovering over a shrunk image opens it full size.
    /// </summary>
    class ImagePanel : Panel
    {
        private List<System.Drawing.Image> Image_Take_In = new List<Image>(); // あるカードに関連する表示用資源（画像）群
        private bool isMapped;                                                 // 縮小して表示しているか
        private RectangleF mapStatus;                                         // 画像の描画領域
        /// <summary>
        /// This is the next image index to request from the provider.
        /// </summary>
        private int index_;                                                    // Image_Take_In をどこまで開いたか

        private global::Cards.Card inPtr_QNptr;             // 表示対象のカード
        private int index_Image;             // 表示する画像のインデックス
        private ObservableSource provider;
        private LinkLabel link略;

        public ImagePanel()
            :base()
        {
            link略 = new LinkLabel();
            link略.Text = "別画像";
            link略.Click += new EventHandler(this.OnLinkClicked);
            this.Controls.Add(link略);
            link略.Location = new Point(5, 2);
            link略.Height = 16;
        }


        protected override void Dispose(bool disposing)
        {

            if (provider != null)
            {
                provider.Changed -= new EventHandler(this.OnSourceChanged);
                provider = null;
            }


            base.Dispose(disposing);
        }

        public void ShowNextImage()
        {
            
            // This only counts up. Redraw wraps it back to 0 once it passes the last loaded image.
            index_Image++;


        }

        /// <summary>
        /// 表示するカードが変更された時
        /// </summary>
        public void SetSource(global::Cards.Card inQ)
        {
            inPtr_QNptr = inQ;
            index_= 0;
            if (inPtr_QNptr == null) index_Image = 0;
            else
            {
                // The stored image choice is restored here. If it is out of range, Redraw resets
                // it to 0.
                index_Image = AppServices.Cards.GetImageIndex(inPtr_QNptr);
            }
            // データが収集されている配列をクリア
            Image_Take_In.Clear();


             this.LoadNextImage();
        }
        private void LoadNextImage()
        {

            ObservableSource source = AppServices.Cards;
            // The handler is re-subscribed only when a different source is returned, so it is
            // never attached twice.
            if (provider != null)
            {
                if (provider != source)
                {
                    provider.Changed -= new EventHandler(this.OnSourceChanged);
                    provider = source;
                    provider.Changed += new EventHandler(this.OnSourceChanged);
                }
            }
            else
            {
                provider = source;
                provider.Changed += new EventHandler(this.OnSourceChanged);
            }
            // Loading stops once index_ is past the count. When index_ equals the count, one more
            // request is still made, and a null result ends it.
            if (inPtr_QNptr != null && CardRepository.Extras.CountRules(this.inPtr_QNptr) < this.index_)
            {
                this.Redraw();
            }
            else
            {
                // A null image pauses loading at this index_. A later Changed event retries the
                // same index.
                Image im = inPtr_QNptr == null ? null : provider.Load(inPtr_QNptr, index_);
                this.AddImage(im);
            }
        }
        private void AddImage(Image image)
        {



            if (image != null)
            {
                // Indexが1の場合はリストをクリアする。
                if (1 == index_) Image_Take_In.Clear();
                // リストに追加する。
                Image_Take_In.Add(image);
                // Indexをインクリメント。
                index_++;
                // The recursion goes one level deeper per loaded image.
                this.LoadNextImage();
            }
            else
            {
                // 最後まで見たので、表示するだけ。
                this.Redraw();
            }
        }

        private void Redraw()
        {
            // This draws outside the paint cycle, so it is also called directly from OnPaint and
            // OnResize.
            using (Graphics g = this.CreateGraphics())
            {
                g.Clear(this.BackColor);
                Image tryDataSource_Image;

                if (Image_Take_In.Count == 0)
                {
                    tryDataSource_Image =
                        null; // 表示できる画像が無いとき
                }
                else
                {
                    // This wraps an out-of-range choice back to the first image.
                    index_Image = Image_Take_In.Count <= index_Image ? 0 : index_Image;
                    tryDataSource_Image = Image_Take_In[index_Image];

                }

                // The link is shown only when there is another image to switch to.
                link略.Visible = Image_Take_In.Count >= 2;

                if (tryDataSource_Image != null)
                {
                    float fZoomRaito = 1F;
                    int nMargineLeft = 5;
                    int nMargineTop = 20;

                    // The image is never enlarged beyond ratio 1. For a 205x245 panel and a
                    // 400x300 image: width gives 200/400 = 0.5, height gives 220/300 ≈ 0.73, so
                    // the image is drawn at 200x150.
                    fZoomRaito = Math.Min(fZoomRaito,(float)(this.Width - nMargineLeft) / tryDataSource_Image.Width);
                    fZoomRaito = Math.Min(fZoomRaito, (float)(this.Height - nMargineTop - nMargineLeft) / tryDataSource_Image.Height);

                    this.mapStatus = new RectangleF(nMargineLeft, nMargineTop, tryDataSource_Image.Width * fZoomRaito, tryDataSource_Image.Height * fZoomRaito);

                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                    g.DrawImage(tryDataSource_Image, this.mapStatus);
                    // The full-size popup is offered only when the image is shrunk below 90%.
                    isMapped = fZoomRaito < 0.9F;
                }
                else
                {
                    this.isMapped = false;
                }
            }
        }
        private void OnSourceChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                // Changed may be raised off the UI thread, so the call is marshalled before
                // touching controls.
                this.Invoke(new EventHandler(this.OnSourceChanged), new object[] { sender, e });
                return;
            }

            Image im = inPtr_QNptr == null ? null : provider.Load(inPtr_QNptr, index_);
            this.AddImage(im);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            this.Redraw();
            base.OnPaint(e); 
        }
        protected override void OnResize(EventArgs e)
        {
            this.Redraw();
            base.OnResize(e);
        }
        protected override void OnMouseHover(EventArgs e)
        {

            Point position = this.PointToClient(System.Windows.Forms.Control.MousePosition);
            // The hit test uses the rectangle from the last draw.
            if (this.isMapped && mapStatus.Contains(position))
            {
                CardImageWindow form = new CardImageWindow();
                form.ShowImage(Image_Take_In[index_Image]);
                form.Show();
            }
            base.OnMouseHover(e);
        }


        private void OnLinkClicked(object sender, EventArgs e)
        {
            this.ShowNextImage();
            this.Redraw();

            // The chosen index is stored back so the same image is selected the next time this
            // card is shown.
            AppServices.Cards.SetImageIndex(inPtr_QNptr, index_Image);

            
        }
    }
}
