using System;

namespace Cysavan.Net.Threading
{
   /// <summary>
   /// Defines a delegate based task.
   /// </summary>
   public class DelegateTask : ITask
   {
      #region Delegates and Events (1)

      // Delegates (1) 

      /// <summary>
      /// Defines the callback of a task.
      /// </summary>
      public delegate void CallBack();

      #endregion Delegates and Events

      #region Fields (1)

      /// <summary>
      /// the task callback.
      /// </summary>
      private readonly CallBack callBack;

      #endregion Fields	

      #region Constructors (1)

      /// <summary>
      /// Creates a task.
      /// </summary>
      /// <param name="callBack">the callback of the task.</param>
      /// <exception cref="ArgumentNullException"><code>callBack</code> is null.</exception>
      public DelegateTask( CallBack callBack )
      {
         if( callBack == null )
         {
            throw new ArgumentNullException( nameof( callBack ) );
         }
         this.callBack = callBack;
      }

      #endregion Constructors	

      #region Other methods (1) 

      // Public methods (1) 

      public void Execute()
      {
         callBack();
      }

      #endregion Other methods 
   }
}
