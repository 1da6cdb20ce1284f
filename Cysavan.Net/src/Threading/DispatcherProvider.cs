namespace Cysavan.Net.Threading
{
   /// <summary>
   /// Provide access to a IDispatcher to manage GUI events within the user interface thread.
   /// </summary>
   internal class DispatcherProvider
   {
      #region Fields (1) 

      private static IDispatcher dispatcher;

      #endregion Fields 

      #region Constructors (1) 

      public DispatcherProvider()
      {
      }

      #endregion Constructors 

      #region Properties (1) 

      /// <summary>
      /// Gets the dispatcher instance, creating it on first access.
      /// </summary>
      public static IDispatcher Dispatcher
      {
         get
         {
            if( dispatcher == null )
            {
               dispatcher = new GuiDispatcher();
            }
            return dispatcher;
         }
      }

      #endregion Properties 
   }
}
