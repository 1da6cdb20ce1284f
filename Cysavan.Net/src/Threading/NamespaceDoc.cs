/*
 * An internal, empty class; the exclude tag keeps it out of generated documentation.
 */
#region Using Directives

using System.Runtime.CompilerServices;

#endregion

namespace Cysavan.Net.Threading
{
   /// <exclude/>
   [ CompilerGenerated ]
   class NamespaceDoc
   {
      #region Constructors (1) 

      public NamespaceDoc()
      {

      }

      #endregion Constructors 
   }
}
