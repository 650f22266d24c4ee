/*
 * A picture box that cycles through six counting-hand frames on a Windows Forms timer while
 * running, then shows a thumbs-up or thumbs-down image for the result. StartAnimation resets the
 * frame index, starts the timer and sets the running flag. Each tick advances one frame, and
 * StopAnimation clears the flag, stops the timer and picks the result image. The flag, frame index
 * and timer are changed only under m_objLock. StartAnimation and StopAnimation first give
 * sxGeneralHelper.QueueSafeInvoke the chance to end the call, and all three methods drop any
 * exception.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.General;

namespace CalnoRix.Controls
{
    public class sxWaitingPic : PictureBox
    {
        private Image m_imageThumbsUp;
        private Image m_imageThumbsDown;
        private Image m_imageCountingHand0;
        private Image m_imageCountingHand1;
        private Image m_imageCountingHand2;
        private Image m_imageCountingHand3;
        private Image m_imageCountingHand4;
        private Image m_imageCountingHand5;

        private System.Windows.Forms.Timer timerWaitingCompiler;
        private System.ComponentModel.IContainer components;
        private int m_iCurrentImage;
        /// <summary>
        /// Animation frames in display order; the tick walks this array by index.
        /// </summary>
        private Image[] m_arrCountingHands;

        private delegate void FrameCallback();

        public enum e_AnimationType
        {
            CountingHand,
        }

        private const int m_kiIntervalShow = 100;
        /// <summary>
        /// Used as the timer interval, so the frame changes every 500 ms.
        /// </summary>
        private const int m_kiIntervalHide = 500;

        /// <summary>
        /// True from StartAnimation until StopAnimation; ticks do nothing while it is false.
        /// </summary>
        private bool m_bRunWithingCompiler = false;
        private e_AnimationType m_eAnimationType;

        /// <summary>
        /// Guards the running flag, frame index and timer state shared by the public methods and
        /// the tick handler.
        /// </summary>
        private object m_objLock = new object ();

        public sxWaitingPic ()
        {
            // Must run first, because it creates timerWaitingCompiler, which the start and stop
            // methods use.
            InitializeComponent();
            this.BackColor = System.Drawing.Color.Transparent;

			InitializeAnimationImages ();

            this.Image = m_imageThumbsUp;
        }

        private void InitializeAnimationImages ()
        {
            m_imageThumbsUp = Scheduling.AppResources.ThumbUp;
            m_imageThumbsDown = Scheduling.AppResources.ThumbsDown;
            // Each image is kept in its own field and in the array; array positions 0 to 5 are the
            // frame order.
            m_arrCountingHands = new Image[]
            {
                m_imageCountingHand0 = Scheduling.AppResources.CountingHand0,
                m_imageCountingHand1 = Scheduling.AppResources.CountingHand1,
                m_imageCountingHand2 = Scheduling.AppResources.CountingHand2,
                m_imageCountingHand3 = Scheduling.AppResources.CountingHand3,
                m_imageCountingHand4 = Scheduling.AppResources.CountingHand4,
                m_imageCountingHand5 = Scheduling.AppResources.CountingHand5,
            };
        }

        public Boolean RunWithingCompiler
        {
            get
            {
                return m_bRunWithingCompiler;
            }
            set
            {
                if (value)
                {
                    StartAnimation();
                }
                else
                {
                    // Setting false always stops with bSuccess true, so the control shows the
                    // thumbs-up image.
                    StopAnimation(true);
                }
            }
        }

        /// <summary>
        /// Only stores the value; CountingHand is the one member of e_AnimationType.
        /// </summary>
        public e_AnimationType eAnimationType
        {
            get
            {
                return m_eAnimationType;
            }
            set
            {
                m_eAnimationType = value;
            }
        }

        public void StartAnimation()
        {
            try
            {
                // When QueueSafeInvoke returns true, this call changes nothing further.
                if (sxGeneralHelper.QueueSafeInvoke(this))
                {
                    return;
                }

                lock (m_objLock)
                {
                    // A repeated start while running keeps the current frame instead of resetting
                    // it.
                    if (m_bRunWithingCompiler)
                    {
                        // In Case If Already Running
                        return;
                    }
                    else
                    {
                        // The image is not changed here, so the old picture stays until the first
                        // tick, which shows frame 1 rather than frame 0.
                        m_iCurrentImage = 0;
                        timerWaitingCompiler.Start();
                        m_bRunWithingCompiler = true;
                    }
                }    

                this.Refresh();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stop Animation And Dispaly Recevied Image
        /// </summary>
        public void StopAnimation(Boolean bSuccess)
        {
            try
            {
                // Read outside the lock; stopping a control that is not running keeps its current
                // image and ignores bSuccess.
                if (!m_bRunWithingCompiler)
                {
                    // In Case If Not Running
                    return;
                }

                // bSuccess is handed along so a call taken over by QueueSafeInvoke still knows
                // which result to show.
                if (sxGeneralHelper.QueueSafeInvoke(this, bSuccess))
                {
                    return;
                }

                lock (m_objLock)
                {
                    m_bRunWithingCompiler = false;
                    timerWaitingCompiler.Stop();

                    // Show Depending On Result
                    if (bSuccess)
                    {
                        this.Image = m_imageThumbsUp;
                    }
                    else
                    {
                        this.Image = m_imageThumbsDown;
                    }
                }
                
                this.Refresh();
            }
            catch (Exception)
            {
            }
        }

        #region Compiler / Activation Timer Event Handlers
        /// <summary>
        /// Creates the timer inside the components container, sets its interval and hooks the tick
        /// handler; the timer stays stopped until StartAnimation.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerWaitingCompiler = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // timerWaitingCompiler
            // 
            this.timerWaitingCompiler.Interval = m_kiIntervalHide;
            this.timerWaitingCompiler.Tick += new System.EventHandler(this.timerWaitingCompiler_Tick);
            // 
            // sxWaitingPic
            // 
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        // Animation Timer - Shows The Next Counting Hand Image At Timer Interval
        private void timerWaitingCompiler_Tick(object sender, EventArgs e)
        {
            try
            {
                lock (m_objLock)
                {
                    // A tick that arrives after StopAnimation leaves the result image in place.
                    if (!m_bRunWithingCompiler)
                    {
                        return;
                    }

                    ++m_iCurrentImage;
                    // Wraps the index: with 6 frames, 5 + 1 gives 6 and 6 % 6 is 0, so the cycle
                    // returns to the first frame.
                    m_iCurrentImage %= m_arrCountingHands.Length;
                    this.Image = m_arrCountingHands[m_iCurrentImage];
                }

                // Repaints at once rather than waiting for the next paint cycle.
                this.Refresh();
            }
            catch (Exception)
            { 
            }
        }
        #endregion
    }
}
