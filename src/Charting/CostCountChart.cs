/*
 * Draws a cost histogram as two bar charts that share one baseline: spirit/brave counts grow
 * upward and nexus counts grow downward. Callers pass one list of color entries per cost through
 * SetBuckets, which also records each side's tallest stack. Paint scales both halves to those
 * maxima. It draws gridlines and stacked, color-striped bars for the upper half, then reuses the
 * same routines under a mirror transform for the lower half. SetBuckets and Paint share a lock, so
 * a paint never sees buckets that are only partly replaced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Cards;

namespace Charting
{
	class CostCountChart
	{
		/// <summary>
		/// コスト別マスのスピリット・ブレイヴ枚数
		/// </summary>
		public class CostEntry
		{

			/// <summary>
			/// 枚数
			/// </summary>
			public int Quantity = 0;

			private Card.Element[] colors;
			/// <summary>
			/// スピリット・ブレイヴの色のリスト
			/// コスト計算の都合上多色対応
			/// </summary>
			public Card.Element[] Colors {
				get { return colors; }
				private set { colors = value; }
			}


			/// <summary>
			/// Drops repeated colors and keeps the order in which each first appears, so [a, b, a]
			/// becomes [a, b]; this order sets the stripe order in DrawFill.
			/// </summary>
			public CostEntry( Card.Element[] colors )
			{
				List<Card.Element> colorList = new List<Card.Element>();

				foreach ( var item in colors )
				{
					if ( colorList.Exists( _ => _ == item )== false )
					{
						colorList.Add( item );
					}
				}

				this.Colors = colorList.ToArray();
			}

			/// <summary>
			/// True when both arrays hold the same set of colors, ignoring order and repeats. The
			/// first check looks for a color of this entry that is missing from the argument, and
			/// the second check the reverse, so [a, b] matches [b, a, a] but not [a].
			/// </summary>
			public bool IsCompatibleWith( Card.Element[] colors )
			{
				if ( Array.Exists( Colors, _ => Array.Exists( colors, _2 => _2 == _ )==false )== true )
				{
					return false;
				}

				if ( Array.Exists( colors, _ => Array.Exists( Colors, _2 => _2 == _ )==false )== true )
				{
					return false;
				}


				return true;
			}
		}

		/// <summary>
		/// Indexed by cost; the entries in each list are stacked in list order.
		/// </summary>
		private List<CostEntry>[] spirit_list = null;
		private List<CostEntry>[] nexus_list = null;
		/// <summary>
		/// Tallest stack, in cards, of any single cost on each side; only SetBuckets changes these.
		/// </summary>
		private int spirit_max_count;
		private int nexus_max_count;

		private Pen LinePen = new Pen( Color.LightGray, 0.5f );
		private Pen DashPen = new Pen( Color.LightGray, 0.5f ) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash };
		private Pen NumPen = new Pen( Color.Black, 0.5f );
		private Font text_font = new Font( "ＭＳ ゴシック", 8 );

		private Brush NexusBrush = Brushes.Red;
		private Brush SpiritBrush = Brushes.Blue;

		private object lock_object = new object();

		/// <summary>
		/// 全コスト、0とX除くコスト数をセットする
		/// </summary>
		/// <param name="cost_size"></param>
		public CostCountChart( int cost_size )
		{
			// One bucket per cost from 0 to cost_size inclusive, so a cost_size of 7 gives 8
			// columns; all start empty, and Paint draws a blank chart until SetBuckets runs.
			spirit_list = new List<CostEntry>[cost_size + 1];
			nexus_list = new List<CostEntry>[cost_size + 1];

			for ( int i = 0; i < cost_size + 1; i++ )
			{
				spirit_list[i] = new List<CostEntry>();
				nexus_list[i] = new List<CostEntry>();
			}
		}

		public void SetBuckets( List<CostEntry>[] spirit_buckets, List<CostEntry>[] nexus_buckets )
		{
			lock ( lock_object )
			{
				spirit_list = spirit_buckets;
				nexus_list = nexus_buckets;

				// Each maximum restarts at zero because the helpers only ever raise it.
				spirit_max_count = 0;
				Array.ForEach( spirit_buckets, _ => AddForSpiritMaxCount( _ ) );
				nexus_max_count = 0;
				Array.ForEach( nexus_buckets, _ => AddForNexusMaxCount( _ ) );
			}
		}

		/// <summary>
		/// 描画
		/// </summary>
		public void Paint( Graphics grap, Rectangle rect )
		{
			lock ( lock_object )
			{
				grap.Clear( Color.White );

				// No spirit cards leaves a blank white area; this guard also keeps the divisor
				// below above zero.
				if ( spirit_max_count == 0 )
				{
					return;
				}

				Rectangle r = rect;

				// Leaves 30 pixels on the left for grid numbers and 20 at the top. Taking 40 off
				// the width and 43 off the height leaves right and bottom margins of 10 and 23.
				r.Offset( 30, 20 );
				r.Width = r.Width - 40;
				r.Height = r.Height - 43;

				// Integer division happens before the multiply. For example, with a height of 300
				// and maxima 10 and 5: 300/15 = 20, giving upper_height = 200 and 20 pixels per card. Any
				// remainder is left unused at the bottom.
				float upper_height = r.Height / ( spirit_max_count + nexus_max_count ) * spirit_max_count;
				float height = upper_height / spirit_max_count;

				// Only the upper half's rectangle is built; the lower half reuses it under the
				// transform.
				RectangleF r2 = new RectangleF( r.X, r.Top, r.Width, upper_height );

				//headertext
				DrawHeaderString( grap, r );

				//罫線描画
				DrawFrame( grap, r2, spirit_max_count, true, height );

				//そしてコストバー描画
				DrawFill( grap, r2, spirit_list, SpiritBrush, spirit_max_count, height );


				// Mirrors about the line at r.Top + upper_height. A point at y maps to 2(r.Top + upper_height) − y,
				// so the second chart reuses the same drawing code but grows downward from the
				// shared baseline.
				grap.ScaleTransform( 1, -1 );
				grap.TranslateTransform( 0, -( r.Top + upper_height ) * 2 );

				//罫線描画
				DrawFrame( grap, r2, nexus_max_count, false, height );

				//そしてコストバー描画
				DrawFill( grap, r2, nexus_list, NexusBrush, nexus_max_count, height );

				// Resetting before the footer keeps the cost numbers upright at the shared
				// baseline, r2.Bottom.
				grap.ResetTransform();
				DrawFooterString( grap, r2 );

			}
		}

		/// <summary>
		/// 横のバー全描画
		/// </summary>
		/// <param name="grap"></param>
		/// <param name="frame"></param>
		/// <param name="buckets"></param>
		private void DrawFill( Graphics grap, RectangleF frame, List<CostEntry>[] buckets, Brush brush, int max_count, float height )
		{
			// Columns split the frame width evenly, and bars keep the middle 80% of each. For a
			// width of 700, 8 buckets and a left edge of 0, each column is 87.5 wide and column 2
			// spans 183.75 to 253.75.
			float cost_width = frame.Width / buckets.Length;

			for ( int i = 0; i < buckets.Length; i++ )
			{
				var entries = buckets[i].ToArray();

				float l = cost_width * i + frame.Left + ( cost_width * 0.1f );
				float r = l + ( cost_width - ( cost_width * 0.2f ) );
				// Each stack starts at the frame bottom and rises by height times quantity per
				// entry; under Paint's mirror transform the same arithmetic grows downward.
				float top = frame.Bottom;

				foreach ( var item in entries )
				{
					// Entries with a quantity of zero draw nothing, not even an outline.
					if ( item.Quantity == 0 )
					{
						continue;
					}

					top -= height * item.Quantity;
					RectangleF rect = new RectangleF( l, top, r - l, height * item.Quantity );

					if ( item.Colors.Length == 1 )
					{
						grap.FillRectangle( Card.BrushFor( item.Colors[0] ), rect );
					}
					else if ( rect.Width != 0 && rect.Height != 0 )
					{
						// Gives the whole bar its last color as a base under the stripes.
						grap.FillRectangle( Card.BrushFor( item.Colors[item.Colors.Length - 1] ), rect );

						// n colors make 2n − 1 equal bands: n solid bands with n − 1 gradients
						// between them. With 3 colors and a width of 70, each band is 70 / 5 = 14,
						// in the order solid, gradient, solid, gradient, solid.
						float width2 = rect.Width / ( item.Colors.Length * 2 - 1 );

						//まずは最初
						var col_1 = item.Colors[0];
						RectangleF rect_1 = new RectangleF( rect.X, rect.Y, width2, rect.Height );

						grap.FillRectangle( Card.BrushFor( col_1 ), rect_1 );
						rect_1.X += width2;

						//残り色を描画
						for ( int j = 1; j < item.Colors.Length; j++ )
						{
							var next_col = item.Colors[j];
							this.DrawLinearGradient( grap, Card.ColorFor( col_1 ), Card.ColorFor( next_col ), rect_1 );

							rect_1.X += width2;

							grap.FillRectangle( Card.BrushFor( next_col ), rect_1 );
							rect_1.X += width2;

							col_1 = next_col;
						}
					}

					grap.DrawRectangle( Pens.DarkGray, rect.X, rect.Y, rect.Width, rect.Height );
				}
			}
		}

		/// <summary>
		/// グラデーションを描画
		/// </summary>
		/// <param name="grap"></param>
		/// <param name="cl_1"></param>
		/// <param name="cl_2"></param>
		/// <param name="rect"></param>
		private void DrawLinearGradient( Graphics grap, Color cl_1, Color cl_2, RectangleF rect )
		{
			// The brush spans exactly the filled rectangle, so the fill runs from cl_1 at the left
			// edge to cl_2 at the right.
			using ( var brush = new System.Drawing.Drawing2D.LinearGradientBrush( rect, cl_1, cl_2, System.Drawing.Drawing2D.LinearGradientMode.Horizontal ) )
			{
				brush.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipX;
				grap.FillRectangle( brush, rect );
			}

		}

		/// <summary>
		/// 点線テキスト等罫線描画
		/// </summary>
		private void DrawFrame( Graphics grap, RectangleF rect, int max, bool is_str, float height )
		{
			// Draws gridlines every 5 cards up to max: solid at multiples of 10 and dashed between
			// them. A max of 23 gives lines at 0, 5, 10, 15 and 20, with none at 23 itself.
			for ( int i = 0; i <= max; i += 5 )
			{
				float line_height = rect.Bottom - height * i;

				if ( i % 10 == 0 )
				{
					grap.DrawLine( LinePen, rect.Left, line_height, rect.Right, line_height );
				}
				else
				{
					grap.DrawLine( DashPen, rect.Left, line_height, rect.Right, line_height );
				}

				// Number labels are right-aligned just left of the frame and centered on each
				// line; the mirrored nexus half passes false and gets lines only.
				if ( is_str == true )
				{
					var txtsize = grap.MeasureString( i.ToString(), text_font );
					grap.DrawString( i.ToString(), text_font, Brushes.Black, rect.Left - txtsize.Width, line_height - txtsize.Height / 2 );
				}
			}
		}

		/// <summary>
		/// フッター部分の描画
		/// </summary>
		private void DrawFooterString( Graphics grap, RectangleF rect )
		{
			StringFormat stf = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

			// Solid line along the shared baseline between the two halves.
			grap.DrawLine( LinePen, rect.Left, rect.Bottom, rect.Right, rect.Bottom );

			// Footer columns follow spirit_list's length, which assumes nexus_list has the same number of
			// cost buckets.
			var w = rect.Width / spirit_list.Length;

			for ( int i = 0; i < spirit_list.Length; i++ )
			{
				// Each cost label sits at the center of its column, matching the column split in
				// DrawFill, and is centered vertically on the baseline.
				float offset_x2 = w / 2 + w * i + rect.Left;
				string cost_num = i.ToString();

				grap.DrawString( cost_num, text_font, Brushes.Black, offset_x2, rect.Bottom, stf );
			}
			stf.Dispose();
		}

		/// <summary>
		/// ヘッダー部分の描画
		/// </summary>
		/// <param name="grap"></param>
		/// <param name="rect"></param>
		private void DrawHeaderString( Graphics grap, Rectangle rect )
		{
			StringFormat stfheader = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
			StringFormat stfheader2 = new StringFormat() { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center };
			string msg = "コスト別枚数";

			SizeF size = grap.MeasureString( msg, text_font );
			// Title at a fixed y of 2, indented 30 pixels from the rectangle's left edge.
			grap.DrawString( msg, text_font, Brushes.Black, new RectangleF( rect.Left + 30, 2, size.Width, size.Height ), stfheader );

			msg = "スピリット/ブレイヴ";

			// The side labels are right-aligned in 20-pixel strips just above and just below the
			// rectangle passed in.
			grap.DrawString( msg, text_font, Brushes.Black, new RectangleF( rect.Left, rect.Top - 20, rect.Width, 20 ), stfheader2 );


			msg = "ネクサス";

			grap.DrawString( msg, text_font, Brushes.Black, new RectangleF( rect.Left, rect.Bottom, rect.Width, 20 ), stfheader2 );
			stfheader.Dispose();
			stfheader2.Dispose();
		}

		/// <summary>
		/// 最大値設定用
		/// </summary>
		/// <param name="list"></param>
		private void AddForSpiritMaxCount( List<CostEntry> list )
		{
			// Sums one bucket and raises the running maximum; buckets with quantities [3, 2] and
			// [4] sum to 5 and 4, which gives 5.
			Int32 count = 0;
			list.ForEach( _ => count += _.Quantity );

			spirit_max_count = Math.Max( spirit_max_count, count );
		}

		/// <summary>
		/// 最大値設定用2
		/// </summary>
		/// <param name="list"></param>
		private void AddForNexusMaxCount( List<CostEntry> list )
		{
			// Same summing as the spirit helper, but it raises the nexus maximum.
			Int32 count = 0;
			list.ForEach( _ => count += _.Quantity );

			nexus_max_count = Math.Max( nexus_max_count, count );
		}
	}
}
