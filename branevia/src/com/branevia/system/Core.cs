/*
 * Keeps static lists of registered objects, keyed by a type argument, and every frame calls Update
 * on each object listed under IUpdateable. The static constructor creates only the IUpdateable
 * list, so the generic methods need T to have a list in the table. It also holds the behaviour
 * that starts coroutines, which has to be set before RunCoroutine is called.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

namespace com.branevia.system {
	public class Core {
		protected static Type _IUpdateableType;
		protected static Dictionary<Type, List<object>> _table;
		
		static Core() {
			_table = new Dictionary<Type, List<object>>();
			_table[_IUpdateableType = typeof(IUpdateable)] = new List<object>();
		}
		
		public static CoroutineBehavior coroutineBehavior;

		public static void Add<T>( object p_node ) {
			List<object> list = _table[typeof(T)];
			// A duplicate is skipped, so one object is updated at most once per frame.
			if(list.IndexOf(p_node) >= 0) return;
			list.Add(p_node);
		}
		
		public static void Remove<T>( object p_node ) {
			List<object> list = _table[typeof(T)];
			if(list.IndexOf(p_node) < 0) return;
			list.Remove(p_node);
		}
		
		public static int Count<T>() {
			return _table[typeof(T)].Count;
		}
		
		public static int Count<T,U>() {
			List<object> list = _table[typeof(T)];
			int count = 0;
			
			foreach(object obj in list) if(obj is U) count++;
			
			return count;
		}
	
		public static bool Contains<T>( object p_node ) {
			if(!(p_node is T)) return false;
			
			Type type = typeof(T);
			
			if(_table[type].Count == 0) return false;
			return _table[type].IndexOf(p_node) >= 0;
		}
		
		public static void Clear<T>() {
			Type type = typeof(T);
			_table[type].Clear();
		}
		
		public static void Clear<T, U>() {
			Type type = typeof(T);
			List<object> list = _table[type];
			
			object obj;
			for(int i = 0; i < list.Count; i++) {
				obj = list[i];
				if(obj is U) { 
					list.Remove(obj);
					// Stepping back makes sure the item that shifts into slot i is also checked.
					i--;
				}
			}
		}
		
		/// <summary>
		/// Update all the objects that are IUpdateable
        /// </summary>
		public static void Update() {
			List<object> list = _table[_IUpdateableType];
			
			for (int i = 0; i < list.Count; i++){
				((IUpdateable)list[i]).Update();
			}
		}
		
		public static void RunCoroutine(IEnumerator coroutine) {
			coroutineBehavior.StartCoroutine(coroutine);
		}
	}
	
}
