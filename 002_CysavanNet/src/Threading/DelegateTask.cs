using System;

namespace Cysavan.Net.Threading
{
	/// <summary>
	/// Delegate passthrough implementation of a basic task.
	/// </summary>
	public class DelegateTask : ITask
	{
		private readonly DelegateTask.CallBack callBack;

		/// <summary>
		/// Initializes a new instance of the DelegateTask class.
		/// This constructor is useful for creating an anonymous, abstract task
		/// without having to write the task injection code.
		/// </summary>
		/// <param name="callBack">The task method.</param>
		public DelegateTask(CallBack callBack)
		{
			// The null check runs at construction so Execute never has to guard against a missing
			// delegate.
			if (callBack == null) throw new ArgumentNullException("callBack");
			this.callBack = callBack;
		}

		#region ITask Members

		/// <summary>
		/// Calls the delegate that was passed into the constructor.
		/// </summary>
		public void Execute()
		{
			// Any exception thrown by the delegate propagates unchanged to the caller of Execute.
			this.callBack();
		}

		#endregion

		/// <summary>
		/// The task method signature.
		/// </summary>
		public delegate void CallBack();
	}
}
