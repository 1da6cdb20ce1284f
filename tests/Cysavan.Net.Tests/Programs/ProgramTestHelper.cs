namespace Cysavan.Net.Tests.Programs
{
	using System;
	using System.Reflection;
	using System.Runtime.Serialization;
	using Cysavan.Net.Data;
	using Cysavan.Net.Ui;

	/// <summary>
	/// Reaches the programs' own rules without passing the licence check: their forms and the
	/// benchmark's grid are made without running their constructors (which create a grid and so
	/// meet the licence refusal), and rows are made over a data object without a grid.
	/// </summary>
	internal static class ProgramTestHelper
	{
		internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// An instance whose constructor did not run. Its finalizer is suppressed, since the
		/// control it belongs to was never set up.
		/// </summary>
		internal static object Uninitialized(Type type)
		{
			var instance = FormatterServices.GetUninitializedObject(type);
			GC.SuppressFinalize(instance);
			return instance;
		}

		internal static void SetField(object instance, string name, object value)
		{
			instance.GetType().GetField(name, Members).SetValue(instance, value);
		}

		internal static T GetField<T>(object instance, string name)
		{
			return (T)instance.GetType().GetField(name, Members).GetValue(instance);
		}

		internal static object Call(object instance, string name, params object[] args)
		{
			try
			{
				return instance.GetType().GetMethod(name, Members).Invoke(instance, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		internal static object Create(Type type, params object[] args)
		{
			return Activator.CreateInstance(type, Members, null, args, null);
		}

		/// <summary>
		/// A row whose node holds only the accessor of the given data object, as the grid binds
		/// one for each item of its data source (a node made by its constructor would ask for the
		/// grid's dispatcher).
		/// </summary>
		internal static Row RowOf(object dataObject)
		{
			var node = Uninitialized(typeof(Row).Assembly.GetType("Cysavan.Net.Internal.Node"));
			SetField(node, "_dataAccessor", new DataObjectAccessor(dataObject));
			return (Row)Create(typeof(Row), node, null);
		}
	}
}
