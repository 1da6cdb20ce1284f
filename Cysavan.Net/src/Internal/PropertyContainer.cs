/*
 * Maps Int64 keys to values in a List of pairs kept sorted by key, so each lookup, insert and
 * removal is a binary search with the key-only Comparer. Each member takes the list out of the
 * shared field by swapping in null with Interlocked.Exchange. It spins while another caller holds
 * the list, works on it alone and puts it back in a finally block. A null field therefore means
 * some caller is inside a member, so a member must not call another one while holding the list, or
 * it would spin forever.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections;

namespace Cysavan.Net.Internal {

internal class PropertyContainer<T> {
  /// <summary>
  /// Orders pairs by key alone, so values play no part in searching, and a probe pair holding
  /// default(T) finds any stored pair with the same key.
  /// </summary>
  private sealed class Comparer : IComparer<Pair> {
    public Int32 Compare(Pair x, Pair y) {
      if (x.key > y.key) return +1;
      if (x.key != y.key) return -1;
      return 0;
    }
  }
  private struct Pair {
    public readonly Int64 key;
    public readonly T value;
    public Pair(Int64 x, T value) {
      this.key = x;
      this.value = value;
    }
    public override Boolean Equals(Object obj) {
      return key.Equals(((Pair)(obj)).key);
    }
    public override Int32 GetHashCode() {
      return key.GetHashCode();
    }
    public override String ToString() {
      return String.Format("({0}, {1})", key, value);
    }
  }
  private List<Pair> list;
  private static readonly Comparer comparer = new Comparer();
  
  public PropertyContainer() {
    list = new List<Pair>();
  }

  public Boolean ContainsKey(Int64 key) {
    var cmps = Interlocked.Exchange(ref list, null);
    while (cmps == null) cmps = Interlocked.Exchange(ref list, null);
    try {
      var node = new Pair(key, default(T));
      var index = cmps.BinarySearch(node, comparer);
      return index >= 0;
    } finally {
      // Putting the list back in finally matters: if the search threw, the field would stay null
      // and every later call would spin.
      Interlocked.Exchange(ref list, cmps);
    }
  }

  public Boolean GetValue(Int64 key, out T value) {
    var cmps = Interlocked.Exchange(ref list, null);
    while (cmps == null) cmps = Interlocked.Exchange(ref list, null);
    try {
      var node = new Pair(key, default(T));
      var index = cmps.BinarySearch(node, comparer);
      if (index >= 0) {
        value = cmps[index].value;
        return true;
      } else {
        value = default(T);
        return false;
      }
    } finally {
      Interlocked.Exchange(ref list, cmps);
    }
  }

  public void SetValue(Int64 key, T value) {
    var cmps = Interlocked.Exchange(ref list, null);
    while (cmps == null) cmps = Interlocked.Exchange(ref list, null);
    try {
      var node = new Pair(key, value);
      var index = cmps.BinarySearch(node, comparer);
      // A negative result is the complement of the insertion point, so inserting at ~index keeps
      // the order; e.g. with keys 3 and 9, new key 5 gives -2, and ~(-2) = 1. An existing key is
      // overwritten, so keys stay unique.
      if (index < 0) cmps.Insert(~index, node);
      else cmps[index] = node;
    } finally {
      Interlocked.Exchange(ref list, cmps);
    }
  }

  public void ResetValue(Int64 key) {
    var cmps = Interlocked.Exchange(ref list, null);
    while (cmps == null) cmps = Interlocked.Exchange(ref list, null);
    try {
      var node = new Pair(key, default(T));
      var index = cmps.BinarySearch(node, comparer);
      // Removing a key that is not present does nothing.
      if (index >= 0) cmps.RemoveAt(index);
    } finally {
      Interlocked.Exchange(ref list, cmps);
    }
  }

  public Boolean IsEmpty {
    get {
      var cmps = Interlocked.Exchange(ref list, null);
      while (cmps == null) cmps = Interlocked.Exchange(ref list, null);
      try {
        return cmps.Count == 0;
      } finally {
        Interlocked.Exchange(ref list, cmps);
      }
    }
  }

  public void Clear() {
    var cmps = Interlocked.Exchange(ref list, null);
    while (cmps == null) cmps = Interlocked.Exchange(ref list, null);
    try {
      cmps.Clear();
    } finally {
      Interlocked.Exchange(ref list, cmps);
    }
  }
}
}
