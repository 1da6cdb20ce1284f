/*
 * Holds a single shared instance containing a dictionary from int keys to chains of nodes, where
 * each ChainLink wraps one node and points to the next link. The Count property reads the
 * dictionary size under the synchro lock. AddObject leaves the dictionary as it is, and
 * RemoveObject returns true whatever the node.
 */
using System.Collections.Generic;
using Cysavan.Net.Ui;
using Cysavan.Net.Threading;

namespace Cysavan.Net.Internal
{
	#region -- Класс ObjectReferrer --

	internal class ObjectReferrer
	{
		#region -- Класс ChainLink --

		/// <summary>
		/// Forms a singly linked list; the node is fixed at construction, and only the next link
		/// can change.
		/// </summary>
		private class ChainLink
		{
			#region -- Атрибуты --

			private readonly Node node;
			private ChainLink nextChainLink;

			#endregion

			#region -- Конструктор и свойства --

			public ChainLink(Node node)
			{
				this.node = node;
			}

			public Node Node { get { return node; } }
			public ChainLink NextChainLink { get { return nextChainLink; } set { nextChainLink = value; } }

			#endregion
		}

		#endregion

		#region -- Атрибуты --

		private readonly Dictionary<int, ChainLink> container = new Dictionary<int, ChainLink>();

		private readonly object synchro = new object();

		#endregion

		#region -- Конструктор --

		public ObjectReferrer()
		{
			
		}

		/// <summary>
		/// Created once when the class is initialized and returned by Instance.
		/// </summary>
		private static readonly ObjectReferrer instance = new ObjectReferrer();

		public static ObjectReferrer Instance 
		{
			get { return instance; }
		}
		
		#endregion

		#region -- Свойства --

		public int Count 
		{
			get 
			{
				lock (synchro)
				{
					return container.Count;
				}
			}
		}

		#endregion

		#region -- Public Methods --

		public void AddObject(Node item)
		{
		}

		public bool RemoveObject(Node item)
		{
			return true;
		}
		
		#endregion
	}

	#endregion
}
