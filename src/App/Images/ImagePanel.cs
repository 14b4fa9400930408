/*
 * Shows one image of a card at a time: it loads the card's images from AppServices.CardImages
 * index by index, then draws the selected one scaled down to fit. SetSource resets the loading
 * state and starts a chain of LoadNextImage and AddImage calls that continues while images keep
 * arriving. A null result pauses the chain, and the source's Changed event resumes it. The link
 * switches between loaded images and saves the choice back to the source, and hovering over a
 * shrunk image opens it in a CardImageWindow.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App.Settings;

namespace App.Images
{
    /// <summary>
    /// Collects a card's images one at a time from AppServices.CardImages and draws the selected one
    /// scaled to fit. Hovering over a shrunk image opens it full size.
    /// </summary>
    class ImagePanel : Panel
    {
        private List<System.Drawing.Image> images = new List<Image>(); // あるカードに関連する表示用資源（画像）群
        private bool isShrunk;                                                 // 縮小して表示しているか
        private RectangleF imageBounds;                                         // 画像の描画領域
        private int loadIndex;                                                    // images をどこまで開いたか

        private global::Cards.Card currentCard;             // 表示対象のカード
        private int imageIndex;             // 表示する画像のインデックス
        private ObservableSource provider;
        private LinkLabel nextImageLink;

        public ImagePanel()
            :base()
        {
            // The link sits inside the 20-pixel top margin that Redraw leaves above the image, so
            // the image is never drawn under it.
            nextImageLink = new LinkLabel();
            nextImageLink.Text = "別画像";
            nextImageLink.Click += new EventHandler(this.OnLinkClicked);
            this.Controls.Add(nextImageLink);
            nextImageLink.Location = new Point(5, 2);
            nextImageLink.Height = 16;
        }


        protected override void Dispose(bool disposing)
        {

            if (provider != null)
            {
                // Removing the handler drops the source's reference to this panel. A new delegate
                // for the same method and target compares equal, so this removes the one added in
                // LoadNextImage.
                provider.Changed -= new EventHandler(this.OnSourceChanged);
                provider = null;
            }


            base.Dispose(disposing);
        }

        public void ShowNextImage()
        {
            
            // There is no bounds check here; Redraw wraps an index at or past the image count back
            // to 0.
            imageIndex++;


        }

        /// <summary>
        /// 表示するカードが変更された時
        /// </summary>
        public void SetSource(global::Cards.Card card)
        {
            currentCard = card;
            loadIndex= 0;
            if (currentCard == null) imageIndex = 0;
            else
            {
                // Restores the index that OnLinkClicked saved for this card; Redraw falls back to
                // 0 if fewer images have loaded.
                imageIndex = AppServices.CardImages.GetImageIndex(currentCard);
            }
            // データが収集されている配列をクリア
            images.Clear();


             this.LoadNextImage();
        }
        private void LoadNextImage()
        {

            ObservableSource source = AppServices.CardImages;
            // The handler is attached on the first load and moved if AppServices.CardImages now
            // returns a different object, so at most one subscription is kept.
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
            // Loading stops once loadIndex is past the count. When loadIndex equals the count, one more
            // request is still made, and a null result ends it.
            if (currentCard != null && CardRepository.ImageSources.CountRules(this.currentCard) < this.loadIndex)
            {
                this.Redraw();
            }
            else
            {
                // A null image pauses loading at this loadIndex. A later Changed event retries the
                // same index.
                Image image = currentCard == null ? null : provider.Load(currentCard, loadIndex);
                this.AddImage(image);
            }
        }
        private void AddImage(Image image)
        {



            if (image != null)
            {
                // Indexが1の場合はリストをクリアする。
                if (1 == loadIndex) images.Clear();
                // リストに追加する。
                images.Add(image);
                // Indexをインクリメント。
                loadIndex++;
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
            using (Graphics g = this.CreateGraphics())
            {
                g.Clear(this.BackColor);
                Image image;

                if (images.Count == 0)
                {
                    image =
                        null; // 表示できる画像が無いとき
                }
                else
                {
                    // For example, with three images and imageIndex 3 after a click, the index
                    // wraps to 0. The field itself is changed, so OnLinkClicked saves the wrapped
                    // value.
                    imageIndex = images.Count <= imageIndex ? 0 : imageIndex;
                    image = images[imageIndex];

                }

                nextImageLink.Visible = images.Count >= 2;

                if (image != null)
                {
                    float zoomRatio = 1F;
                    int marginLeft = 5;
                    int marginTop = 20;

                    // The ratio starts at 1, so images are never enlarged. For example, a 205×120
                    // panel and a 400×200 image give 200/400 = 0.5 by width and (120−25)/200 =
                    // 0.475 by height, so the image is drawn 190×95 at (5, 20).
                    zoomRatio = Math.Min(zoomRatio,(float)(this.Width - marginLeft) / image.Width);
                    zoomRatio = Math.Min(zoomRatio, (float)(this.Height - marginTop - marginLeft) / image.Height);

                    this.imageBounds = new RectangleF(marginLeft, marginTop, image.Width * zoomRatio, image.Height * zoomRatio);

                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                    g.DrawImage(image, this.imageBounds);
                    // A ratio of 0.9 or more counts as full size, so only noticeably reduced
                    // images, like 0.475 above, open a window on hover.
                    isShrunk = zoomRatio < 0.9F;
                }
                else
                {
                    this.isShrunk = false;
                }
            }
        }
        private void OnSourceChanged(object sender, EventArgs e)
        {
            // Changed may be raised off the UI thread; Invoke re-enters this handler on the
            // control's thread before it touches images or draws.
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler(this.OnSourceChanged), new object[] { sender, e });
                return;
            }

            Image image = currentCard == null ? null : provider.Load(currentCard, loadIndex);
            this.AddImage(image);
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

            // MousePosition is in screen coordinates, so it is converted before it is compared
            // with imageBounds from the last Redraw.
            Point position = this.PointToClient(System.Windows.Forms.Control.MousePosition);
            if (this.isShrunk && imageBounds.Contains(position))
            {
                CardImageWindow form = new CardImageWindow();
                form.ShowImage(images[imageIndex]);
                form.Show();
            }
            base.OnMouseHover(e);
        }


        private void OnLinkClicked(object sender, EventArgs e)
        {
            this.ShowNextImage();
            this.Redraw();

            // The index is saved after Redraw so that the stored value is already wrapped into
            // range; SetSource reads it back for the same card.
            AppServices.CardImages.SetImageIndex(currentCard, imageIndex);

            
        }
    }
}
