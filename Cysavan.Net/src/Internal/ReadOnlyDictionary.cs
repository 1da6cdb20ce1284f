/*
 * Wraps an IDictionary by reference and forwards every read to it, so later changes to the wrapped
 * dictionary show through. Every mutating member, the indexer setter included, throws
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Cysavan.Net.Internal {
internal class ReadOnlyDictionary<TK, TV> : IDictionary<TK, TV> {
  private readonly IDictionary<TK, TV> _dico;

  public ReadOnlyDictionary(IDictionary<TK, TV> dico) {
    _dico = dico;
  }

  public IEnumerator<KeyValuePair<TK, TV>> GetEnumerator() {
    // Enumeration is the wrapped dictionary's own, so changing that dictionary during enumeration
    // behaves as it would there.
    return _dico.GetEnumerator();
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return GetEnumerator();
  }

  public void Add(KeyValuePair<TK, TV> item) {
    throw new NotSupportedException();
  }

  public void Clear() {
    throw new NotSupportedException();
  }

  public Boolean Contains(KeyValuePair<TK, TV> item) {
    return _dico.Contains(item);
  }

  public void CopyTo(KeyValuePair<TK, TV>[] array, Int32 arrayIndex) {
    _dico.CopyTo(array, arrayIndex);
  }

  public Boolean Remove(KeyValuePair<TK, TV> item) {
    throw new NotSupportedException();
  }

  public Int32 Count {
    get { return _dico.Count; }
  }

  public Boolean IsReadOnly {
    get { return true; }
  }

  public Boolean ContainsKey(TK key) {
    return _dico.ContainsKey(key);
  }

  public void Add(TK key, TV value) {
    throw new NotSupportedException();
  }

  public Boolean Remove(TK key) {
    throw new NotSupportedException();
  }

  public Boolean TryGetValue(TK key, out TV value) {
    return _dico.TryGetValue(key, out value);
  }

  public TV this[TK key] {
    // A missing key raises whatever the wrapped dictionary raises; TryGetValue avoids that.
    get { return _dico[key]; }
    set { throw new NotSupportedException(); }
  }

  public ICollection<TK> Keys {
    // Keys and Values are returned as the wrapped dictionary gives them, with no read-only wrapper
    // of their own.
    get { return _dico.Keys; }
  }

  public ICollection<TV> Values {
    get { return _dico.Values; }
  }
}
}
