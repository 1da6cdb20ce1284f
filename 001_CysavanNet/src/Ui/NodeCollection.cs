using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using Cysavan.Net.Extensions;
using Cysavan.Net.Exceptions;
using Cysavan.Net.Internal;

namespace Cysavan.Net.Ui
{
   public sealed class NodeCollection : IEnumerable<Row>
   {
      [DebuggerNonUserCode]
      internal NodeCollection(Node owner)
      {
         this.owner = owner;
      }

      internal readonly Node owner;

      /// <summary>
      /// Gets the rows count.
      /// </summary>
      /// <value>The rows count.</value>
      [DebuggerNonUserCode]
      public int Count
      {
         get { return owner.NodeContainer == null ? 0 : owner.NodeContainer.Count; }
      }
      
      [DebuggerNonUserCode]
      public Row this[int index]
      {
         get
         {
            var node = (owner.NodeContainer != null) ? owner.NodeContainer[index] : null;
            return node == null ? null : node.Row;
         }
      }

      /// <summary>
      /// Returns an enumerator that iterates through a collection.
      /// </summary>
      /// <returns>
      /// An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
      /// </returns>
      [DebuggerNonUserCode]
      IEnumerator IEnumerable.GetEnumerator()
      {
         return this.GetEnumerator();
      }

      /// <summary>
      /// Returns an enumerator that iterates through the collection.
      /// </summary>
      /// <returns>
      /// A <see cref="T:System.Collections.Generic.IEnumerator`1"></see> that can be used to iterate through the collection.
      /// </returns>
      [DebuggerNonUserCode]
      public IEnumerator<Row> GetEnumerator()
      {
         return new Enumerator(owner.NodeContainer);
      }

      public override bool Equals(object obj)
      {
         if (ReferenceEquals(null, obj)) return false;
         if (ReferenceEquals(this, obj)) return true;
         if (obj.GetType() != typeof(NodeCollection)) return false;
         return Equals(((NodeCollection)obj).owner, owner);
      }

      public override int GetHashCode()
      {
         if (this.owner == null) return 0;
         return this.owner.GetHashCode();
      }

      private struct Enumerator : IEnumerator<Row>
      {
         [DebuggerNonUserCode]
         public Enumerator(NodeContainer container)
         {
            this.container = container;
            this.version = container != null ? container.Version : -1;
            this.count = container != null ? container.Count : 0;
            this.current = null;
            this.index = 0;
         }

         private readonly NodeContainer container;
         private readonly int count;
         private readonly int version;
         private Row current;
         private int index;

         [DebuggerNonUserCode]
         public void Dispose()
         {
         }

         [DebuggerNonUserCode]
         public bool MoveNext()
         {
            if (container != null)
            {
               var node = container[index++];
               current = node != null ? node.Row : null;

               if (version != container.Version)
               {
                  ExceptionManager.Throw(InvalidOperationType.CollectionChanged);
               }
               return current != null;
            }
            return false;
         }

         [DebuggerNonUserCode]
         public void Reset()
         {
            if (container != null)
            {
               if (version != container.Version)
               {
                  ExceptionManager.Throw(InvalidOperationType.CollectionChanged);
               }
               this.index = 0;
               this.current = null;
            }
         }

         /// <summary>
         /// Gets the element in the collection at the current position of the enumerator.
         /// </summary>
         /// <value></value>
         [DebuggerNonUserCode]
         public Row Current
         {
            get { return current; }
         }

         /// <summary>
         /// Gets the element in the collection at the current position of the enumerator.
         /// </summary>
         /// <value></value>
         [DebuggerNonUserCode]
         object IEnumerator.Current
         {
            get
            {
               if (this.index == 0 || this.index == this.count + 1)
               {
                  throw new InvalidOperationException();
               }

               return this.Current;
            }
         }
      }
   }
}
