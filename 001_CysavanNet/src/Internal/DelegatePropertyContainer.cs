/*
 * Keeps one EventHandler<T> chain per long key and sends every add, remove and invoke for a key
 * through one Sequencer as a task struct. The indexer hands out a HandlerAccessor bound to this
 * container and a key. Its three methods build an AddTask, DeleteTask or NotifyTask and pass it to
 * ProcessTask. Each task reads and writes the shared PropertyContainer only when it executes.
 */
namespace Cysavan.Net.Internal {
	using System;
	using Cysavan.Net.Threading;

	internal class DelegatePropertyContainer<T> {
		readonly private PropertyContainer<EventHandler<T>> container = new PropertyContainer<EventHandler<T>>();
		readonly private Sequencer sequencer = new Sequencer();

		private struct AddTask : ITask {
			readonly private long key;
			readonly private DelegatePropertyContainer<T> owner;
			readonly private EventHandler<T> value;

			public AddTask(long key, DelegatePropertyContainer<T> owner, EventHandler<T> value) {
				this.key = key;
				this.owner = owner;
				this.value = value;
			}

			public void Execute() {
				EventHandler<T> eventHandler;
				// Combining with a null chain yields the new handler alone, so the first Add for a
				// key stores just that handler.
				if (this.owner.container.GetValue(this.key, out eventHandler)) {
					eventHandler += this.value;
					this.owner.container.SetValue(this.key, eventHandler);
				} else {
					eventHandler += this.value;
					this.owner.container.SetValue(this.key, eventHandler);
				}
			}
		}

		private struct DeleteTask : ITask {
			readonly private long key;
			readonly private DelegatePropertyContainer<T> owner;
			readonly private EventHandler<T> value;

			public DeleteTask(long key, DelegatePropertyContainer<T> owner, EventHandler<T> value) {
				this.key = key;
				this.owner = owner;
				this.value = value;
			}

			public void Execute() {
				EventHandler<T> eventHandler;
				if (this.owner.container.GetValue(this.key, out eventHandler)) {
					// Removing a handler that is not in the chain leaves the chain unchanged;
					// removing the last one makes it null, and the key is then reset rather than
					// kept with a null value.
					eventHandler -= this.value;
					this.owner.container.SetValue(this.key, eventHandler);
					if (eventHandler == null) {
						this.owner.container.ResetValue(this.key);
					}
				}
			}
		}

		private struct NotifyTask : ITask {
			readonly private T args;
			readonly private long key;
			readonly private DelegatePropertyContainer<T> owner;
			readonly private object sender;

			public NotifyTask(long key, DelegatePropertyContainer<T> owner, object sender, T args) {
				this.key = key;
				this.owner = owner;
				this.sender = sender;
				this.args = args;
			}

			public void Execute() {
				EventHandler<T> eventHandler;
				// An unknown key or an empty chain means the notification does nothing.
				if (this.owner.container.GetValue(this.key, out eventHandler)) {
					if (eventHandler != null) {
						eventHandler(this.sender, this.args);
					}
				}
			}
		}


		public struct HandlerAccessor {
			readonly private long key;
			readonly private DelegatePropertyContainer<T> owner;

			public HandlerAccessor(DelegatePropertyContainer<T> owner, long key) {
				this.owner = owner;
				this.key = key;
			}

			public void Add(EventHandler<T> handler) {
				this.owner.sequencer.ProcessTask(new AddTask(this.key, this.owner, handler));
			}

			public void Remove(EventHandler<T> handler) {
				this.owner.sequencer.ProcessTask(new DeleteTask(this.key, this.owner, handler));
			}


			public void Invoke(object sender, T args) {
				this.owner.sequencer.ProcessTask(new NotifyTask(this.key, this.owner, sender, args));
			}
		}

		public DelegatePropertyContainer() {
		}

		/// <summary>
		/// Each read returns a fresh accessor, and no entry exists for the key until an Add task
		/// has run.
		/// </summary>
		public DelegatePropertyContainer<T>.HandlerAccessor this[long key] {
			get {
				return new DelegatePropertyContainer<T>.HandlerAccessor(this, key);
			}
		}
	}
}
