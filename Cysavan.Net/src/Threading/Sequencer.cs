using System;
using System.Collections;

namespace Cysavan.Net.Threading
{
   /// <summary>
   /// Provides access to operations that execute action in order.
   /// </summary>
   public class Sequencer
   {
      #region Fields (3)

      /// <summary>
      /// is the indicator whether pending tasks are being executed.
      /// </summary>
      private bool processing;

      /// <summary>
      /// contains the pending tasks.
      /// </summary>
      private readonly Queue pending = new Queue();

      /// <summary>
      /// the syncrho
      /// </summary>
      private readonly object synchro = new object();

      #endregion Fields	
      #region Constructors (1)

      public Sequencer()
      {
      }

      #endregion Constructors

      #region Methods (1) 

      // Public Methods (1) 

      /// <summary>
      /// Executes operations asynchronously.
      /// </summary>
      public void ProcessTask( ITask task )
      {
         if( task == null )
         {
            throw new ArgumentNullException( nameof( task ) );
         }

         lock( synchro )
         {
            pending.Enqueue( task );

            if( processing )
            {
               return;
            }
            processing = true;
         }
         while (true)
         {
            ITask operation;
            lock (synchro)
            {
               if (pending.Count == 0)
               {
                  processing = false;
                  break;
               }
               operation = ( ITask )pending.Dequeue();
            }

            try
            {
               operation.Execute();
            }
            catch
            {
               lock (synchro)
               {
                  processing = false;
               }
               throw;
            }
         }
      }

      #endregion Methods 
   }
}
