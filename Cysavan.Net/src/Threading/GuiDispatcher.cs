/*
 * Moves tasks onto the thread that created this hidden control, using two registered window
 * messages. Dispatch queues a task, posts a message and returns at once, and the window procedure
 * later drains the whole queue on that thread. SyncDispatch passes the task through a GCHandle in
 * a sent message, so the caller blocks until the task has run. SynchronizationRequired compares
 * the caller's thread with that thread, learning its id the first time it is asked from it.
 */
#region Using Directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Cysavan.Net.Internal;

#endregion

namespace Cysavan.Net.Threading
{
   /// <summary>
   /// Defines the dispatcher of tasks.
   /// </summary>
   [ToolboxItem( false )]
   public sealed class GuiDispatcher : Control, IDispatcher
   {
      #region Fields (8) 

      /// <summary>
      /// RegisterWindowMessage returns the same id for the same string everywhere in the system, so
      /// these ids stay apart from the standard window messages.
      /// </summary>
      private static readonly int _idPost = SafeNativeMethods.RegisterWindowMessage( Resources.DispatcherPost );
      private static readonly int _idSend = SafeNativeMethods.RegisterWindowMessage( Resources.DispatcherSend );

      private readonly IntPtr _handle;

      private int _guiThreadId;
      private volatile bool _guiThreadIdInitialized = false;

      private readonly object _synchro = new object();
      private object _guiThreadSynchro = new object();
      /// <summary>
      /// The queue field also works as a lock: a thread takes it by swapping in null and must put
      /// it back, while any other thread spins until it returns.
      /// </summary>
      private Queue _messages = new Queue();

      #endregion Fields 

      #region Constructors (1) 

      public GuiDispatcher()
      {
         InitializeComponent();
         // The handle belongs to the thread running this constructor, so that thread's message
         // loop is the one that runs dispatched tasks.
         _handle = Handle; // force handle creation
         SafeNativeMethods.PostMessage( _handle, ( uint )_idPost, IntPtr.Zero, IntPtr.Zero ); // sets the GUI thread Id
         Show(); // ensures the created handle is recognized by Windows.
      }

      #endregion Constructors 

      #region Properties (1) 

      /// <summary>
      /// Gets a value indicating whether the caller must call SyncDispatch to marshal a method call to the thread associated with the IDispatcher object.
      /// </summary>
      public bool SynchronizationRequired
      {
         get
         {
            if( _guiThreadIdInitialized )
            {
               int theId = SafeNativeMethods.GetCurrentThreadId();
               return ( _guiThreadId != theId );
            }
            else
            {
               return InitializeGUIThreadId();
            }
         }
      }

      #endregion Properties 

      #region Methods (5) 

      // Public Methods (2) 

      /// <summary>
      /// Executes asynchronously a task.
      /// </summary>
      /// <param name="task">the task to execute.</param>
      public void Dispatch( ITask task )
      {
         Queue messages = null;
         while( messages == null )
         {
            messages = Interlocked.Exchange( ref _messages, null );
         }

         messages.Enqueue( task );

         // Only the change from empty to one item posts, because one message drains everything
         // queued: if A and B are queued before the window procedure runs, A posts, B sees a count
         // of 2, and the one message runs both.
         if( messages.Count == 1 )
         {
            SafeNativeMethods.PostMessage( _handle, ( uint )_idPost, IntPtr.Zero, IntPtr.Zero );
         }

         Interlocked.Exchange( ref _messages, messages );
      }

      /// <summary>
      /// Executes synchronously a task.
      /// </summary>
      /// <param name="task">the task to execute.</param>
      public void SyncDispatch( ITask task )
      {
         // The handle keeps the task reachable and turns it into an IntPtr that fits in WParam;
         // SendMessage returns only after the window procedure has run the task, so the handle is
         // freed after use.
         GCHandle handler = GCHandle.Alloc( task );
         IntPtr pParams = GCHandle.ToIntPtr( handler );

         SafeNativeMethods.SendMessage( _handle, ( uint )_idSend, pParams, IntPtr.Zero );

         handler.Free();
      }

      // Non-Public Methods (3) 

      private void InitializeComponent()
      {
         SuspendLayout();

         BackgroundImageLayout = ImageLayout.None;
         CausesValidation = false;
         Margin = new Padding( 0 );
         Visible = false;

         ResumeLayout(false);
      }

      private bool InitializeGUIThreadId()
      {
         int theId = SafeNativeMethods.GetCurrentThreadId();

         object guiThreadSynchro = Interlocked.Exchange(ref _guiThreadSynchro, null);
         while (guiThreadSynchro == null)
         {
            guiThreadSynchro = Interlocked.Exchange(ref _guiThreadSynchro, null);
         }

         bool syncRequired;
         try
         {
            if (_guiThreadIdInitialized)
            {
               syncRequired = ( _guiThreadId != theId );
              Interlocked.Exchange(ref _guiThreadSynchro, guiThreadSynchro);
            }
            else
            {
               // InvokeRequired is false only on the thread that owns the handle, so that thread's
               // native id is stored and later checks use the cheaper id comparison.
               syncRequired = InvokeRequired;
               if (!syncRequired)
               {
                  _guiThreadId = theId;
                  _guiThreadIdInitialized = true;
               }
            }
         }
         finally
         {
           Interlocked.Exchange(ref _guiThreadSynchro, guiThreadSynchro);
         }

         return syncRequired;
      }

      /// <summary>
      /// Executes pending tasks.
      /// </summary>
      protected override void WndProc( ref System.Windows.Forms.Message m )
      {
            if( m.Msg == _idPost )
            {
               while (true)
               {
                  Queue messages = null;
                  while( messages == null )
                  {
                     messages = Interlocked.Exchange( ref _messages, null );
                  }
                  ITask task = ( messages.Count > 0 ) ? ( ITask )messages.Dequeue() : null;
                  // The queue goes back before the task runs, so a task that calls Dispatch does
                  // not spin forever; anything it queues is run by a later pass of this loop.
                  Interlocked.Exchange( ref _messages, messages );

                  if( task == null )
                  {
                     break;
                  }
                  task.Execute();
               }
               return;
            }
            else if( m.Msg == _idSend )
            {
               GCHandle handler = GCHandle.FromIntPtr( m.WParam );
               ITask task = handler.Target as ITask;
               if( task != null )
               {
                  task.Execute();
               }
               return;
            }

            base.WndProc( ref m );
      }

      #endregion Methods 
   }
}
