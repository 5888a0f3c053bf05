/*
 * Provides list-backed queues: Enqueue appends to the end and Dequeue takes from index 0, while
 * ToString prints the items comma-separated inside brackets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class XQueue : List<object>{
}

public class XQueue<T> : List<T> {
	public XQueue() : base() {
	}
	
	public XQueue(int capacity) : base(capacity){
	}
	
	public XQueue(IEnumerable<T> collection) : base(collection){
	}
	
	public void Enqueue(T p_item) {
		base.Add(p_item);
	}
	
	/// <summary>
	/// On an empty queue this throws, because index 0 is read before anything is removed.
	/// </summary>
	public T Dequeue() {
		T item = base[0];
		base.RemoveAt(0);
		return item;
	}
	
	public string ToString() {
		string str = "[";
		for(int i = 0; i < base.Count; i++) {
			str += base[i].ToString() + (i < base.Count -1 ? "," : "]");
		}
		return base.Count == 0 ? str + "]" : str;
	}
}
