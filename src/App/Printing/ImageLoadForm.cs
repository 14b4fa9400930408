/*
 * Modal progress dialog that loads the image of every card in Deck with a positive quantity.
 * OnShown builds the pending list, subscribes to AppServices.CardImages.Changed and starts
 * LoadImages. LoadImages works through the list from the front, and when an image isn't available
 * yet it returns and resumes on the next Changed event. The dialog closes itself with IsComplete
 * set once the list is empty; closing it any other way, such as Cancel, leaves IsComplete false,
 * and LoadedImages keeps what was loaded so far.
 */
namespace App.Printing
{
    using App.Favorites;
    using App.Settings;
    using Cards;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class ImageLoadForm : Form
    {
        private IContainer components;
        private ProgressBar progressBar;
        private Button cancelButton;
        /// <summary>
        /// Cards still waiting for an image, in deck order; the card at index 0 is the one being
        /// tried.
        /// </summary>
        private List<Card> pendingCards;
        /// <summary>
        /// Loaded images keyed by card; its Count drives the progress bar.
        /// </summary>
        private Dictionary<Card, Image> loadedImages;
        private bool isComplete;
        private Deck deck;

        public ImageLoadForm()
        {
            this.InitializeComponent();
            this.IsComplete = false;
            this.LoadedImages = new Dictionary<Card, Image>();
        }

        private void InitializeComponent()
        {
            this.progressBar = new ProgressBar();
            this.cancelButton = new Button();
            base.SuspendLayout();
            this.progressBar.Location = new Point(0x16, 0x17);
            this.progressBar.Name = "_ProgressBar";
            this.progressBar.Size = new Size(290, 0x16);
            this.progressBar.TabIndex = 0;
            this.cancelButton.Location = new Point(0x75, 0x3e);
            this.cancelButton.Name = "_Cancel";
            this.cancelButton.Size = new Size(0x62, 0x1c);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "キャンセル";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.OnCancelClick);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(340, 0x66);
            base.Controls.Add(this.cancelButton);
            base.Controls.Add(this.progressBar);
            base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImageLoad";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "画像読み出し";
            base.Shown += new EventHandler(this.OnShown);
            base.FormClosed += new FormClosedEventHandler(this.OnFormClosed);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Work starts once the dialog is shown, so Deck must be set before showing; cards with
        /// null or zero count are skipped.
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            this.pendingCards = new List<Card>();
            foreach (DeckCard deckCard in this.Deck)
            {
                if (deckCard.Quantity.HasValue && (0 < deckCard.Quantity.Value))
                {
                    this.pendingCards.Add(deckCard.Card);
                }
            }
            this.progressBar.Minimum = 0;
            this.progressBar.Maximum = this.pendingCards.Count;
            // Subscribing before the first pass means an image that becomes available later
            // triggers another pass; OnFormClosed removes the handler.
            AppServices.CardImages.Changed += new EventHandler(this.OnImageLoaded);
            this.LoadImages();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            base.Close();
        }

        private void OnImageLoaded(object sender, EventArgs e)
        {
            this.LoadImages();
        }

        private void LoadImages()
        {
            while (this.pendingCards.Count != 0)
            {
                Card card = this.pendingCards[0];
                // For a nonzero index, the load asks for index + 1 first and falls back to 0; for
                // index 0 it asks only for 0. Example: index 2 tries 3, then 0, and if both return
                // null the method returns and waits.
                int imageIndex = AppServices.CardImages.GetImageIndex(card);
                while (true)
                {
                    Image image = AppServices.CardImages.Load(card, (imageIndex == 0) ? 0 : (imageIndex + 1));
                    if (image != null)
                    {
                        this.LoadedImages[card] = image;
                        this.pendingCards.RemoveAt(0);
                        this.progressBar.Value = this.LoadedImages.Count;
                        this.progressBar.Refresh();
                        break;
                    }
                    // Returning here leaves the same card at the front, so the next Changed event
                    // retries it first.
                    if (imageIndex == 0)
                    {
                        return;
                    }
                    imageIndex = 0;
                }
            }
            // Reached only after every pending card has an image.
            if (this.pendingCards.Count == 0)
            {
                this.IsComplete = true;
                base.Close();
            }
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            AppServices.CardImages.Changed -= new EventHandler(this.OnImageLoaded);
        }

        public Dictionary<Card, Image> LoadedImages
        {
            get
            {
                return this.loadedImages;
            }
            private set
            {
                this.loadedImages = value;
            }
        }

        public bool IsComplete
        {
            get
            {
                return this.isComplete;
            }
            private set
            {
                this.isComplete = value;
            }
        }

        public Deck Deck
        {
            get
            {
                return this.deck;
            }
            set
            {
                this.deck = value;
            }
        }
    }
}
