// Stand-in for the engine's script runtime (not part of the game): the late-bound calls, operators
// and generators that the scripts' compiled code uses, done by reflection on public members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.CSharp.RuntimeBinder;

namespace Boo.Lang
{
	public static class Builtins
	{
		public static Array array(Type elementType, int length) => Array.CreateInstance(elementType, length);
	}

	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected int _state;
		protected T _current;

		public T Current => _current;
		object IEnumerator.Current => _current;

		public abstract bool MoveNext();

		protected bool Yield(int state, T value)
		{
			_state = state;
			_current = value;
			return true;
		}

		public void Reset() => throw new NotSupportedException();
		public void Dispose() { }
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

		static Type TypeOf(object target) => target as Type ?? target.GetType();
		static object Instance(object target) => target is Type ? null : target;

		public static object GetProperty(object target, string name)
		{
			if (target == null) throw new NullReferenceException("GetProperty " + name + " on null");
			Type t = TypeOf(target);
			PropertyInfo p = t.GetProperty(name, Members);
			if (p != null) return p.GetValue(Instance(target));
			FieldInfo f = t.GetField(name, Members);
			if (f != null) return f.GetValue(Instance(target));
			throw new MissingMemberException(t.Name, name);
		}

		public static object SetProperty(object target, string name, object value)
		{
			if (target == null) throw new NullReferenceException("SetProperty " + name + " on null");
			Type t = TypeOf(target);
			PropertyInfo p = t.GetProperty(name, Members);
			if (p != null && p.CanWrite) { p.SetValue(Instance(target), Coerce(value, p.PropertyType)); return value; }
			FieldInfo f = t.GetField(name, Members);
			if (f != null) { f.SetValue(Instance(target), Coerce(value, f.FieldType)); return value; }
			throw new MissingMemberException(t.Name, name);
		}

		public static object Invoke(object target, string name, object[] args)
		{
			if (target == null) throw new NullReferenceException("Invoke " + name + " on null");
			Type t = TypeOf(target);
			foreach (MethodInfo m in t.GetMethods(Members).Where(m => m.Name == name && m.GetParameters().Length == args.Length))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (!args.Select((a, i) => Fits(a, ps[i].ParameterType)).All(ok => ok)) continue;
				return m.Invoke(Instance(target), args.Select((a, i) => Coerce(a, ps[i].ParameterType)).ToArray());
			}
			throw new MissingMethodException(t.Name, name);
		}

		static bool Fits(object a, Type type) =>
			a == null ? !type.IsValueType : type.IsInstanceOfType(a) || (IsNumber(a) && IsNumberType(type));

		static bool IsNumber(object o) => o is int || o is float || o is double || o is long || o is short || o is byte || o is decimal;
		static bool IsNumberType(Type t) => t == typeof(int) || t == typeof(float) || t == typeof(double) || t == typeof(long) || t == typeof(short) || t == typeof(byte);

		/// <summary>The operators by their method names: arithmetic, string joining, comparisons.</summary>
		public static object InvokeBinaryOperator(string op, object lhs, object rhs)
		{
			dynamic a = lhs, b = rhs;
			// This stub handles only addition, multiplication and the two comparisons, and any
			// other operator name throws MissingMethodException. The Boo runtime also handles the
			// other operators, such as subtraction and division.
			switch (op)
			{
				case "op_Addition": return lhs is string || rhs is string ? Str(lhs) + Str(rhs) : a + b;
				case "op_Multiply": return a * b;
				case "op_LessThanOrEqual": return a <= b;
				case "op_GreaterThanOrEqual": return a >= b;
			}
			throw new MissingMethodException("operator", op);
		}

		static string Str(object o) => o is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : o?.ToString() ?? "";

		public static string op_Addition(string lhs, string rhs) => lhs + rhs;
		public static string op_Addition(string lhs, object rhs) => lhs + Str(rhs);

		public static object Coerce(object value, Type type)
		{
			if (value == null || type == typeof(object) || type.IsInstanceOfType(value)) return value;
			if (IsNumber(value) && IsNumberType(type)) return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			if (type == typeof(bool)) return ToBool(value);
			try { return Convert.ChangeType(value, type, CultureInfo.InvariantCulture); }
			catch (InvalidCastException) { throw new InvalidCastException("cannot coerce " + value.GetType().Name + " to " + type.Name); }
		}

		/// <summary>Truth as the scripts mean it: a live object, a non-zero number, a non-empty string.</summary>
		public static bool ToBool(object o) =>
			o == null ? false :
			o is bool b ? b :
			o is UnityEngine.Object u ? (bool)u :
			o is string s ? s.Length > 0 :
			IsNumber(o) ? Convert.ToDouble(o, CultureInfo.InvariantCulture) != 0 : true;

		public static float UnboxSingle(object o) => Convert.ToSingle(o, CultureInfo.InvariantCulture);
		public static bool UnboxBoolean(object o) => (bool)Coerce(o, typeof(bool));

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs is UnityEngine.Object || rhs is UnityEngine.Object) return (UnityEngine.Object)lhs == (UnityEngine.Object)rhs;
			if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
			return Equals(lhs, rhs);
		}

		/// <summary>A negative index counts from the end.</summary>
		public static int NormalizeArrayIndex(Array array, int index) => index < 0 ? index + array.Length : index;
	}
}

namespace UnityScript.Lang
{
	using Boo.Lang.Runtime;
	using UnityEngine;

	public static class UnityRuntimeServices
	{
		/// <summary>A late-bound call; a returned IEnumerator starts as a coroutine on the target script.</summary>
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			object result = RuntimeServices.Invoke(target, name, args);
			if (result is IEnumerator routine && target is MonoBehaviour mb && scriptBaseType.IsInstanceOfType(mb))
				return mb.StartCoroutine(routine);
			return result;
		}

		public static IEnumerator GetEnumerator(object o) => ((IEnumerable)o).GetEnumerator();

		public static void Update(IEnumerator e, object current) { }

		public abstract class ValueTypeChange
		{
			public abstract void Propagate();
		}

		public sealed class MemberValueTypeChange : ValueTypeChange
		{
			readonly object target, value;
			readonly string member;

			public MemberValueTypeChange(object target, string member, object value)
			{
				this.target = target;
				this.member = member;
				this.value = value;
			}

			/// <summary>A changed value type is written back to the member it was read from.</summary>
			public override void Propagate()
			{
				if (value is ValueType) RuntimeServices.SetProperty(target, member, value);
			}
		}

		public static void PropagateValueTypeChanges(ValueTypeChange[] changes)
		{
			foreach (ValueTypeChange c in changes) c.Propagate();
		}
	}

	public static class UnityBuiltins
	{
		public static int parseInt(string s) => int.Parse(s, CultureInfo.InvariantCulture);
		public static float parseFloat(string s) => float.Parse(s, CultureInfo.InvariantCulture);
	}
}
