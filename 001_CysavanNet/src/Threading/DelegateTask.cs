/*
 * Wraps a parameterless callback as an ITask, so Execute simply invokes it; the constructor
 * rejects a null callback up front.
 */
using System;

namespace Cysavan.Net.Threading
{
	public class DelegateTask : ITask
	{
		private readonly DelegateTask.CallBack callBack;

		public DelegateTask(DelegateTask.CallBack callBack)
		{
			if (callBack == null)
			{
				throw new ArgumentNullException(BabelEncrypt.DecryptString("", 62813));
			}
			this.callBack = callBack;
		}

		public void Execute()
		{
			this.callBack();
		}

		public delegate void CallBack();
	}
}
