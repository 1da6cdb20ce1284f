using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.ComponentModel;

namespace Cysavan.Net.Ui
{
   /// <summary>
   /// internal class used to provide a namespace docuemntation
   /// </summary>
   [CompilerGenerated]
   [DebuggerNonUserCode]
   [EditorBrowsable(EditorBrowsableState.Never)]
   internal class NamespaceDoc
   {
   }
}
