/*
 * Renders a control's content on a background thread into a bitmap and copies it to the control
 * through Invoke. Paint, Resize and Invalidate each raise a version number in a shared slot and
 * pulse its monitor. Run wakes on a new version and, when the slot holds no image, asks FrameReady
 * subscribers to draw into a fresh white bitmap; otherwise it shows the last finished one again.
 * latestFrame is both the shared state and the lock object, and nothing is rendered until Start
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Rendering {
    /// <summary>
    /// 遅い描画メソッドの高速化クラス。逆に遅くする可能性もある。
    /// </summary>
    class BackBuffer {
        /// <summary>
        /// Handlers draw into Image, which Run has already sized to the control and filled white;
        /// rect is the control's DisplayRectangle.
        /// </summary>
        public class FrameEventArgs {
            public Bitmap Image;
            public readonly Rectangle rect;

            public FrameEventArgs(Rectangle rect) {
                this.rect = rect;
                this.Image = null;
            }
        }

        public delegate void FrameReadyHandler(object sender, FrameEventArgs e);

        /// <summary>
        /// Written by UI-thread events and read by Run, always while locked on itself. A changed
        /// Version is what tells Run there is work.
        /// </summary>
        FrameSlot latestFrame;
        /// <summary>
        /// The last bitmap shown, reused by Paint and cleared whenever content or size changes.
        /// </summary>
        Bitmap lastImage;
        private Control control;
        private Thread renderThread;
        /// <summary>
        /// While true, new versions are consumed without drawing, so changes made during a pause
        /// appear only after the next version change.
        /// </summary>
        public bool Paused;
        private bool stopRequested;

        private class FrameSlot {
            public Bitmap Image;
            public int Version = 0;
        }

        public event FrameReadyHandler FrameReady;

        private void OnFrameReady(FrameEventArgs e) {
            if (this.FrameReady != null) {
                this.FrameReady(this, e);
            }
        }

        /// <summary>
        /// 大量にインスタンス作ったら死ぬんで、管理して削除するわ
        /// </summary>
        static List<BackBuffer> allBuffers = new List<BackBuffer>();

        public BackBuffer(Control control) {
            this.control = control;
            this.latestFrame = new FrameSlot();

            this.control.Paint += new PaintEventHandler(this.OnControlPaint);
            this.control.Resize += new EventHandler(this.OnControlResize);
        }

        /// <summary>
        /// 描画スレッドを開始します。
        /// </summary>
        public void Start() {
            // Repeated calls return here, so Start can be called on every update.
            if (this.renderThread != null) {
                return;
            }

            this.renderThread = new Thread(this.Run);
            // As a background thread it does not keep the process alive on exit.
            this.renderThread.IsBackground = true;
            this.renderThread.Start();

            // いらないやつ削除
            allBuffers.Add(this);
            // Iterating a copy lets entries be removed inside the loop. A disposed control's
            // buffer is stopped only when some later Start runs.
            foreach (var buffer in allBuffers.ToArray()) {
                if (buffer.control.IsDisposed == true) {
                    buffer.Stop();
                    allBuffers.Remove(buffer);
                }
            }
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        private void Stop() {
            if (this.renderThread == null) {
                return;
            }

            lock (this.latestFrame) {
                this.latestFrame.Image = null;
                // Raising the version wakes Run, which then finds stopRequested and returns.
                this.latestFrame.Version += 1;

                this.lastImage = null;
                this.stopRequested = true;

                Monitor.PulseAll(this.latestFrame);
            }
        }

        private void OnControlPaint(object sender, PaintEventArgs e) {
            lock (this.latestFrame) {
                // A paint request shows the last finished bitmap again without rendering a new
                // one. When lastImage is null, a fresh render happens instead.
                this.latestFrame.Image = this.lastImage;
                this.latestFrame.Version += 1;

                Monitor.PulseAll(this.latestFrame);
            }
        }

        private void OnControlResize(object sender, EventArgs e) {
            lock (this.latestFrame) {
                // The cached bitmap no longer matches the new size, so it is dropped and a fresh
                // render is forced.
                this.latestFrame.Image = null;
                this.latestFrame.Version += 1;
                this.lastImage = null;

                Monitor.PulseAll(this.latestFrame);
            }
        }

        public void Invalidate() {
            lock (this.latestFrame) {
                this.latestFrame.Image = null;
                this.latestFrame.Version += 1;
                this.lastImage = null; //変更されたので直ちに更新しなければならない

                Monitor.PulseAll(this.latestFrame);
            }
        }

        private void Run() {
            Thread.Sleep(1000); // 重いコントロールの生成が終わるまで無駄な処理を行わない
            // snapshot starts at version 0, as latestFrame does. Any event before or during the
            // sleep leaves a higher version, so the first pass renders at once.
            FrameSlot snapshot = new FrameSlot();

            while (true) {
                //  次がいつ来るか分からないので待機
                lock (this.latestFrame) {
                    // Wait releases the lock until a pulse, and continue checks again. Several
                    // version changes between checks collapse into one render of the latest state.
                    if (this.latestFrame.Version == snapshot.Version) {
                        Monitor.Wait(this.latestFrame);
                        continue;
                    }

                    //  新しくなった
                    snapshot.Image = this.latestFrame.Image;
                    snapshot.Version = this.latestFrame.Version;
                }

                if (this.stopRequested) {
                    this.stopRequested = false;
                    return;
                }

                // A disabled control consumes the version without drawing, and lastImage stays as
                // it was.
                if (!this.control.Enabled) {
                    continue; //無効はコントロールは処理を行わない
                }
                if (this.Paused == false) {
                    //  必要なら描画　
                    //	現在のもので描画
                    if (snapshot.Image == null) {
                        //	再描画必須
                        Rectangle rect = control.DisplayRectangle;
                        // A control of zero size is skipped, so snapshot.Image stays null and
                        // nothing is shown.
                        if ((rect.Width != 0) && (rect.Height != 0) && (0 < control.Width) && (0 < control.Height)) {
                            FrameEventArgs e = new FrameEventArgs(rect);

                            // The bitmap covers the control's full size, while handlers lay out
                            // within DisplayRectangle.
                            e.Image = new Bitmap(control.Width, control.Height);
                            using (Graphics gr = Graphics.FromImage(e.Image)) {
                                gr.FillRectangle(Brushes.White, 0, 0, control.Width, control.Height);
                            }

                            // Subscribers draw synchronously on this thread; with no subscriber
                            // the frame stays white.
                            OnFrameReady(e);

                            snapshot.Image = e.Image;
                        }
                    }

                    if (snapshot.Image != null) {
                        try {
                            // Drawing to the screen has to happen on the UI thread. If the control
                            // is disposed or its handle is gone, these exceptions are swallowed
                            // and that frame is dropped; Mono's Invoke hands them back wrapped in
                            // a TargetInvocationException.
                            this.control.Invoke(new MethodInvoker(delegate {
                                using (Graphics g = this.control.CreateGraphics()) {
                                    g.CompositingQuality = CompositingQuality.HighQuality;
                                    g.DrawImage(snapshot.Image, 0, 0);
                                }
                            }));
                        } catch (ObjectDisposedException) {
                        } catch (System.InvalidOperationException) {
                        } catch (System.Reflection.TargetInvocationException ex) when (ex.InnerException is ObjectDisposedException || ex.InnerException is InvalidOperationException) {
                        }
                    }

                    // Keeps the shown bitmap for later Paint events. If Invalidate or Resize ran
                    // during this pass, their version change still forces another render on the
                    // next loop.
                    lock (this.latestFrame) {
                        this.lastImage = snapshot.Image;
                    }
                }
            }
        }
    }
}
