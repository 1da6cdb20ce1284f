/*
 * Runs each task at once on the calling thread, so Dispatch and SyncDispatch behave the same, and
 * a null task is ignored.
 */
namespace Cysavan.Net.Threading
{
   /// <summary>
   /// Defines a <see cref="IDispatcher"/> that executes directly task.
   /// </summary>
   internal class DirectDispatcher : IDispatcher
   {
      #region Constructors (1) 

      public DirectDispatcher()
      {
      }

      #endregion Constructors 

      #region Properties (1) 

      /// <summary>
      /// Always false, because no call ever has to move to another thread.
      /// </summary>
      public bool SynchronizationRequired
      {
         get
         {
            return false;
         }
      }

      #endregion Properties 

      #region Methods (2) 

      // Public Methods (2) 

      public void Dispatch( ITask task )
      {
         if( task != null )
         {
            task.Execute();
         }
      }

      public void SyncDispatch( ITask task )
      {
         if( task != null )
         {
            task.Execute();
         }
      }

      #endregion Methods 
   }
}
