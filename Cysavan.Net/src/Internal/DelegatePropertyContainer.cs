/*
 * Keeps one EventHandler<T> chain per long key and lets callers add, remove or raise it through a
 * small helper struct. Each operation becomes a task struct handed to a shared Sequencer. The
 * handlers therefore run inside the task's Execute, not directly in the caller's code.
 */
using System;
using Cysavan.Net.Threading;

namespace Cysavan.Net.Internal
{
	internal class DelegatePropertyContainer<T>
	{
		private readonly PropertyContainer<EventHandler<T>> container = new PropertyContainer<EventHandler<T>>();
		private readonly Sequencer sequencer = new Sequencer();

		/// <summary>
		/// Each access builds a new lightweight helper bound to this key. Nothing is stored until
		/// Add, Remove or Invoke runs.
		/// </summary>
		public DelegateInvokationHelper this[long key]
		{
			get { return new DelegateInvokationHelper(this, key); }
		}

		#region Nested type: AddTask

		private struct AddTask : ITask
		{
			private readonly long key;
			private readonly DelegatePropertyContainer<T> owner;
			private readonly EventHandler<T> value;

			public AddTask(long key, DelegatePropertyContainer<T> owner, EventHandler<T> value)
			{
				this.key = key;
				this.owner = owner;
				this.value = value;
			}

			/// <summary>
			/// Combines the new handler with whatever chain GetValue yielded for the key and stores
			/// the result. Delegate combination with a null chain gives just the new handler, so
			/// the first Add for a key creates the entry.
			/// </summary>
			public void Execute()
			{
				EventHandler<T> oldValue;
				if (owner.container.GetValue(key, out oldValue))
				{
					oldValue = oldValue + value;
					owner.container.SetValue(key, oldValue);
				}
				else
				{
					oldValue = oldValue + value;
					owner.container.SetValue(key, oldValue);
				}
			}
		}

		#endregion

		#region Nested type: DeleteTask

		private struct DeleteTask : ITask
		{
			private readonly long key;
			private readonly DelegatePropertyContainer<T> owner;
			private readonly EventHandler<T> value;

			public DeleteTask(long key, DelegatePropertyContainer<T> owner, EventHandler<T> value)
			{
				this.key = key;
				this.owner = owner;
				this.value = value;
			}

			/// <summary>
			/// Removes the handler from the stored chain. Removing a handler that is not in the
			/// chain leaves the chain unchanged.
			/// </summary>
			public void Execute()
			{
				EventHandler<T> oldValue;
				if (owner.container.GetValue(key, out oldValue))
				{
					oldValue = oldValue - value;
					owner.container.SetValue(key, oldValue);
					// Taking the last handler out leaves a null chain, so the key's entry is reset
					// rather than kept holding null.
					if (oldValue == null)
						owner.container.ResetValue(key);
				}
			}
		}

		#endregion

		#region Nested type: DelegateInvokationHelper

		public struct DelegateInvokationHelper
		{
			private readonly long key;
			private readonly DelegatePropertyContainer<T> owner;

			public DelegateInvokationHelper(DelegatePropertyContainer<T> owner, long key)
			{
				this.owner = owner;
				this.key = key;
			}

			public void Add(EventHandler<T> handler)
			{
				owner.sequencer.ProcessTask(new AddTask(key, owner, handler));
			}

			public void Remove(EventHandler<T> handler)
			{
				owner.sequencer.ProcessTask(new DeleteTask(key, owner, handler));
			}

			public void Invoke(object sender, T args)
			{
				owner.sequencer.ProcessTask(new NotifyTask(key, owner, sender, args));
			}
		}

		#endregion

		#region Nested type: NotifyTask

		private struct NotifyTask : ITask
		{
			private readonly T args;
			private readonly long key;
			private readonly DelegatePropertyContainer<T> owner;
			private readonly object sender;

			public NotifyTask(long key, DelegatePropertyContainer<T> owner, object sender, T args)
			{
				this.key = key;
				this.owner = owner;
				this.sender = sender;
				this.args = args;
			}

			/// <summary>
			/// Raises the chain only if the key has an entry and that entry is non-null, so raising
			/// an unused key does nothing.
			/// </summary>
			public void Execute()
			{
				EventHandler<T> handler;
				if (owner.container.GetValue(key, out handler) && handler != null)
				{
					handler(sender, args);
				}
			}
		}

		#endregion
	}
}
