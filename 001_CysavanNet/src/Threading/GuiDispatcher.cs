/*
 * Marshals tasks onto the thread that created this hidden control, using two registered window
 * messages. Dispatch queues a task and posts a message only when the queue goes from empty to one
 * item, and WndProc then drains the whole queue on the window's thread. SyncDispatch wraps the
 * task in a GCHandle and passes it through SendMessage, and WndProc runs it before the send
 * returns. The queue field doubles as a spin lock: whoever swaps it to null owns it until swapping
 * it back.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Cysavan.Net.Threading
{
	[ToolboxItem(false)]
	public sealed class GuiDispatcher : Control, IDispatcher
	{
        /// <summary>
        /// RegisterWindowMessage returns the same id for the same name across the system, so these
        /// two ids stay apart from ordinary window messages.
        /// </summary>
        private static readonly int idPost = Cysavan.Net.Internal.SafeNativeMethods.RegisterWindowMessage(BabelEncrypt.DecryptString("", 60347));

        private static readonly int idSend = Cysavan.Net.Internal.SafeNativeMethods.RegisterWindowMessage(BabelEncrypt.DecryptString("", 63490));

		private readonly IntPtr _handle;

		private int guiThreadId;

		private volatile bool guiThreadIdInitialized;

		private readonly object synchro = new object();

		private object guiThreadSynchro = new object();

		private Queue messages = new Queue();

		public bool SynchronizationRequired
		{
			get
			{
				if (!this.guiThreadIdInitialized)
				{
					return this.InitializeGUIThreadId();
				}
                int currentThreadId = Cysavan.Net.Internal.SafeNativeMethods.GetCurrentThreadId();
				return this.guiThreadId != currentThreadId;
			}
		}

		public GuiDispatcher()
		{
			this.InitializeComponent();

            // Reading Handle creates the window now and binds it to the constructing thread; that
            // thread's message loop is what later runs queued tasks.
            this._handle = base.Handle;
            Cysavan.Net.Internal.SafeNativeMethods.PostMessage(this._handle, (uint)GuiDispatcher.idPost, IntPtr.Zero, IntPtr.Zero);
			this.Show();
		}

		private void InitializeComponent()
		{
			base.SuspendLayout();
			base.BackgroundImageLayout = ImageLayout.None;
			base.CausesValidation = false;
			base.Margin = new Padding(0);
			base.Visible = false;
			base.ResumeLayout(false);
		}

		public void Dispatch(ITask task)
		{
			Queue obj;
			while ((obj = Interlocked.Exchange<Queue>(ref this.messages, null)) == null)
			{
			}
			obj.Enqueue(task);
			// Only the empty-to-one transition posts: if three tasks arrive before the pump runs,
			// the first posts, the next two see counts 2 and 3, and one drain runs all three.
			if (obj.Count == 1)
			{
                Cysavan.Net.Internal.SafeNativeMethods.PostMessage(this._handle, (uint)GuiDispatcher.idPost, IntPtr.Zero, IntPtr.Zero);
			}
			Interlocked.Exchange<Queue>(ref this.messages, obj);
		}

		public void SyncDispatch(ITask task)
		{
			GCHandle gCHandle = GCHandle.Alloc(task);
            Cysavan.Net.Internal.SafeNativeMethods.SendMessage(this._handle, (uint)GuiDispatcher.idSend, GCHandle.ToIntPtr(gCHandle), IntPtr.Zero);
			// SendMessage blocks until WndProc has run the task, so the handle can be freed right
			// after it returns.
			gCHandle.Free();
		}

		private bool InitializeGUIThreadId()
		{
            int currentThreadId = Cysavan.Net.Internal.SafeNativeMethods.GetCurrentThreadId();

			object syncroGui;
			while ((syncroGui = Interlocked.Exchange(ref this.guiThreadSynchro, null)) == null)
			{
			}
			bool invokeRequired;
			try
			{
				if (this.guiThreadIdInitialized)
				{
					invokeRequired = (this.guiThreadId != currentThreadId);
					Interlocked.Exchange(ref this.guiThreadSynchro, syncroGui);
				}
				else
				{
					// The thread id is recorded only when this runs on the control's own thread;
					// other threads just get InvokeRequired's answer until then.
					invokeRequired = this.InvokeRequired;
					if (!invokeRequired)
					{
						this.guiThreadId = currentThreadId;
						this.guiThreadIdInitialized = true;
					}
				}
			}
			finally
			{
				Interlocked.Exchange(ref this.guiThreadSynchro, syncroGui);
			}
			return invokeRequired;
		}

		protected override void WndProc(ref Message m)
		{
            if (m.Msg == GuiDispatcher.idPost)
            {
                while (true)
                {
                    Queue obj;
                    while ((obj = Interlocked.Exchange<Queue>(ref this.messages, null)) == null)
                    {
                    }
                    // The queue is handed back before Execute runs, so a task may call Dispatch
                    // itself without spinning forever on the null field.
                    ITask task = (obj.Count > 0) ? (ITask)obj.Dequeue() : null;
                    Interlocked.Exchange<Queue>(ref this.messages, obj);
                    if (task == null)
                    {
                        break;
                    }
                    task.Execute();
                }
            }
            else
            {
                if (m.Msg != GuiDispatcher.idSend)
                {
                    base.WndProc(ref m);
                    return;
                }
                GCHandle gCHandle = GCHandle.FromIntPtr(m.WParam);
                ITask task2 = gCHandle.Target as ITask;
                if (task2 != null)
                {
                    task2.Execute();
                }
            }
		}
	}
}
