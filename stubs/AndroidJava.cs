// Stand-in for Unity's Android bridge, as far as the phone's share sheet: an intent keeps its
// action, type and extras, and starting the chooser prints its title and the intent's values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private readonly string className;
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(string))
				return (T)(object)(className + "." + fieldName);
			return (T)(object)new AndroidJavaObject(fieldName);
		}

		/// <summary>Intent.createChooser(intent, title).</summary>
		public T CallStatic<T>(string methodName, params object[] args)
		{
			AndroidJavaObject chooser = new AndroidJavaObject(className);
			chooser.values["intent"] = args[0];
			chooser.values["title"] = args[1];
			return (T)(object)chooser;
		}

		/// <summary>The intent's setters (setAction, setType, putExtra) return the intent.</summary>
		public T Call<T>(string methodName, params object[] args)
		{
			values[args.Length == 2 ? (string)args[0] : methodName] = args[args.Length - 1];
			return (T)(object)this;
		}

		/// <summary>startActivity(chooser): the share sheet opens.</summary>
		public void Call(string methodName, params object[] args)
		{
			AndroidJavaObject chooser = (AndroidJavaObject)args[0];
			AndroidJavaObject intent = (AndroidJavaObject)chooser.values["intent"];
			Console.WriteLine("share sheet: " + chooser.values["title"]);
			foreach (KeyValuePair<string, object> value in intent.values)
				Console.WriteLine("  " + value.Key + ": " + value.Value);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
