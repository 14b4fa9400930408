/*
 * A small tool window that runs the typed query through AbilityParser and reports the matching
 * cards. A click on Search, or Enter through AcceptButton, shows the hit count and raises
 * SearchCompleted with the cards.
 */
using System;
using System.Windows.Forms;
using Abilities2;
using Cards;

namespace AboutDialog {
	// 検索窓（効果テキストの検索。スペース区切りでAND、| でOR、^ でNOT、括弧でグループ）
	internal class SearchForm : Form {

		public delegate void SearchResultsHandler( object sender, SearchResultsEventArgs e );

		public class SearchResultsEventArgs : EventArgs {
			/// <summary>
			/// Set once in the constructor; readonly keeps the reference fixed, though the array's
			/// elements can still be changed.
			/// </summary>
			public readonly Card[] Results;

			public SearchResultsEventArgs( Card[] results ) {
				this.Results = results;
			}
		}

		// 検索結果
		public event SearchResultsHandler SearchCompleted;

		private TextBox _Query;
		private Button _Search;
		private Label _Result;

		public SearchForm() {
			this._Query = new TextBox();
			this._Search = new Button();
			this._Result = new Label();
			this._Query.Location = new System.Drawing.Point( 8, 10 );
			this._Query.Size = new System.Drawing.Size( 260, 19 );
			this._Search.Location = new System.Drawing.Point( 274, 8 );
			this._Search.Size = new System.Drawing.Size( 60, 23 );
			this._Search.Text = "検索";
			this._Search.Click += new EventHandler( this._Search_Click );
			this._Result.Location = new System.Drawing.Point( 8, 38 );
			this._Result.AutoSize = true;
			this.AcceptButton = this._Search;
			this.ClientSize = new System.Drawing.Size( 342, 60 );
			this.Controls.Add( this._Query );
			this.Controls.Add( this._Search );
			this.Controls.Add( this._Result );
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Text = "検索窓";
		}

		// 検索
		private void _Search_Click( object sender, EventArgs e ) {
			Card[] Results = new AbilityParser( this._Query.Text ).Matches;
			this._Result.Text = Results.Length + "枚";
			// Subscribers are optional; with none, only the count label changes. Listeners receive
			// the same array whose length was just shown.
			if ( this.SearchCompleted != null ) {
				this.SearchCompleted( this, new SearchResultsEventArgs( Results ) );
			}
		}
	}
}
