/*
 * Reads, writes and invokes members by name through reflection. The target can be an object, or a
 * Type given in its place to reach static members. Each accessor looks for a field first and falls
 * back to a property of the same name; getters return default or null and setters return false
 * when neither exists. Some overloads search the target's runtime type and others a type argument,
 * so the generic ones do not see members that only a subclass declares.
 */
using UnityEngine;
using System.Reflection;
using System;

namespace com.branevia.system {
	public class Reflection {
		/// <summary>
		/// Covers public and non-public, instance and static members. FlattenHierarchy adds public
		/// and protected static members from base classes, but private members of base classes stay
		/// out of reach.
		/// </summary>
		private static BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
		
		// Actions
		public static T GetValue<T>( object p_target, string p_name ) {
			// A Type argument is searched directly, so its static members can be read with the
			// Type itself as the target; any other object is searched through its runtime type.
			Type target = p_target is Type ? (Type) p_target : p_target.GetType();
			FieldInfo field = target.GetField(p_name, flag);
            
			if(field != null) {
				// The cast to T only unboxes or casts a reference, so an int field read as long
				// throws InvalidCastException.
				return (T) field.GetValue(p_target);
			}else{
				PropertyInfo property = target.GetProperty(p_name, flag);
				if(property != null) {
					return  (T) property.GetValue(p_target, null);
				}
				// To the caller, a missing member looks the same as a member whose value equals
				// default(T).
				return default(T);
			}
		}
		
		public static object GetValue(object p_target, string p_name) {
			Type target = p_target is Type ? (Type) p_target : p_target.GetType();
			FieldInfo field = target.GetField(p_name, flag);
            
			if(field != null) {
				return  field.GetValue(p_target);
			}else{
				PropertyInfo property = target.GetProperty(p_name, flag);
				if(property != null) {
					return  property.GetValue(p_target, null);
				}
				return null;
			}
		}
		
		public static T GetValue<T, U>( U p_target , string p_name ) {
			// The search uses the declared type U rather than the runtime type, so a member that
			// only a subclass of U declares comes back as default(T).
			Type target = typeof(U);
			FieldInfo field = target.GetField(p_name, flag);
            
			if(field != null) {
				return (T) field.GetValue(p_target);
			}else{
				PropertyInfo property = target.GetProperty(p_name, flag);
				if(property != null) {
					return (T) property.GetValue(p_target, null);
				}
				return default(T);
			
			}
		}
		
		public static T GetValue<T,U>( string p_name ) {
			Type target = typeof(U);
			FieldInfo field = target.GetField(p_name, flag);
            
			if(field != null) {
				// The name must denote a static member: reflection ignores the target for statics,
				// and the Type object passed here is not an instance of U.
				return (T) field.GetValue(target);
			}else{
				PropertyInfo property = target.GetProperty(p_name, flag);
				if(property != null) {
					return (T) property.GetValue(target, null);
				}
				return default(T);
			
			}
		}
		
		
		public static bool SetValue( object p_target, string p_name, object p_value ) {
			Type target = p_target is Type ? (Type) p_target : p_target.GetType();
			FieldInfo field = target.GetField(p_name, flag);
            
			if(field != null) {
				// Field writes are not wrapped in try/catch, so a value of the wrong type throws
				// ArgumentException out of this method.
				field.SetValue(p_target, p_value);
				return true;
			}else{
				PropertyInfo property = target.GetProperty(p_name, flag);
				if(property != null && p_target != null) {
					// If the setter throws or the value has the wrong type, the error is logged
					// and false is returned instead of an exception.
					try{
						property.SetValue(p_target, p_value, null);
						return true;
					}catch(Exception e){
						Debug.LogError("Target object is null or has been destroyed\n" +
							"Please call Timer.Cancel() after destroying an Unity Object " + "\n" + 
							e.GetBaseException());
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Uses the same lookup as the non-generic SetValue but has no try/catch, so setter
		/// failures reach the caller.
		/// </summary>
		public static bool SetValue<T>( object p_target, string p_name, T p_value ) {
			Type target = p_target is Type ? (Type) p_target : p_target.GetType();
			FieldInfo field = target.GetField(p_name, flag);
            
			if(field != null) {
				field.SetValue(p_target, p_value);
				return true;
			}else{
				PropertyInfo property = target.GetProperty(p_name, flag);
				if(property != null) {
					property.SetValue(p_target, p_value, null);
					return true;
				}
			}
			return false;
		}
		
		
		public static bool SetValue<T, U>( T p_target, string p_name, U p_value ) {
			// The search uses the declared type T; when T is a struct, p_target arrives boxed as a
			// copy, so the write changes that copy and not the caller's variable.
			Type target = typeof(T);
			FieldInfo field = target.GetField(p_name, flag);
			if(field != null) {
				field.SetValue(p_target, p_value);
				return true;
			}else{
				PropertyInfo property = target.GetProperty(p_name, flag);
				if(property != null) {
					property.SetValue(p_target, p_value, null);
					return true;
				}
				
			}
			return false;
		}
		
		public static bool SetValue<T, U>( string p_name, U p_value ) {
			Type target = typeof(T);
			FieldInfo field = target.GetField(p_name, flag);
			if(field != null) {
				// Intended for static members, since reflection ignores the Type object passed as
				// the target.
				field.SetValue(target, p_value);
				return true;
			}else{
				PropertyInfo property = target.GetProperty(p_name, flag);
				if(property != null) {
					property.SetValue(target, p_value, null);
					return true;
				}
			}
			return false;
		}
		
		// Methods ---------------
		public static object Invoke( object p_target, string p_name, params object[] p_args ) {
			Type target = p_target is Type ? (Type) p_target : p_target.GetType();
			// The name must match exactly one method: an overloaded name makes GetMethod throw
			// AmbiguousMatchException, and a missing name leaves method null so the call below
			// throws.
			MethodInfo method = target.GetMethod(p_name, flag);
            
			// Exceptions thrown inside the invoked method reach the caller wrapped in
			// TargetInvocationException.
			return method.Invoke(p_target,p_args);
		}
		
		public static object Invoke<T>( T p_target, string p_name, params object[] p_args ) {
			Type target = typeof(T);
			MethodInfo method = target.GetMethod(p_name, flag);
            
			return method.Invoke(p_target,p_args);
		}
		
		public static U Invoke<T, U>( T p_target, string p_name, params object[] p_args ) {
			Type target = typeof(T);
			MethodInfo method = target.GetMethod(p_name, flag);
            
			// A void method returns null here, and casting that to a non-nullable value type U
			// throws.
			return (U) method.Invoke(p_target,p_args);
		}

		public static object Invoke<T>( string p_name, params object[] p_args )
		{
			Type target = typeof(T);
			MethodInfo method = target.GetMethod(p_name, flag);
            
			// Static methods only; the Type object passed as the target is ignored.
			return method.Invoke(target,p_args);
		}
		
		public static U Invoke<T, U>( string p_name, params object[] p_args )
		{
			Type target = typeof(T);
			MethodInfo method = target.GetMethod(p_name, flag);
            
			return (U) method.Invoke(target,p_args);
		}

		// Special actions ---
		public static object Instantiate ( string p_type, params object[] p_args ) {
			// Passing true makes an unresolvable name throw; a name that is not assembly-qualified
			// is looked up in the calling assembly and mscorlib.
			Type type = Type.GetType(p_type, true);
			Type[] ps = new Type[p_args.Length];
			// Each argument's runtime type selects the constructor, so every argument must be
			// non-null; if no constructor matches, GetConstructor returns null.
			for(int i = 0; i < p_args.Length; i++) ps[i] = p_args[i].GetType();
			
			return type.GetConstructor(ps).Invoke(p_args);
		}
		
		public static T Instantiate <T>( params object[] p_args ) {
			Type type = typeof(T);
			Type[] ps = new Type[p_args.Length];
			for(int i = 0; i < p_args.Length; i++) ps[i] = p_args[i].GetType();
			
			return (T)type.GetConstructor(ps).Invoke(p_args);
		}
		// ------------------
		
		//-----------------------
		// Reflection - Queries -
		//-----------------------
		public static bool Contains<T>( string p_name ) {
			// Reports whether T has a field or property of that name, using the flags above.
			Type target = typeof(T);
			FieldInfo field = target.GetField(p_name, flag);
            
			if(field != null) {
				return true;
			}else{
				PropertyInfo property = target.GetProperty(p_name, flag);
				if(property != null) {
					return true;
				}
			}
			return false;
		}
		
		public static bool Contains( object p_target, string p_name ) {
			// A Type passed here is searched as System.Type itself, not as the type it names,
			// unlike in the accessors.
			Type target = p_target.GetType();
			FieldInfo field = target.GetField(p_name, flag);
            
			if(field != null) {
				return true;
			}else{
				PropertyInfo property = target.GetProperty(p_name, flag);
				if(property != null) {
					return true;
				}
			}
			return false;
		}
	}
}
