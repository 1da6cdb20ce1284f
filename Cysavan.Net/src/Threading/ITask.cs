namespace Cysavan.Net.Threading
{
   /// <summary>
   /// This class represent task that needs to be dispatch to the main thread.
   /// </summary>
   public interface ITask
   {
      /// <summary>
      /// Executes task in a current thread.
      /// </summary>
      void Execute();
   }
}
