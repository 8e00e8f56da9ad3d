/*
 * Generic binary save and load for one serializable type under the persistent data path, plus a
 * binder that limits which types a save file may name when read back. Loading goes through the
 * binder, and any error while opening or reading yields a new default object instead of an
 * exception.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SaveControllerAbstract<T> where T : class, new() {

	public void Load(out T data, string filename) {
		if (File.Exists(Application.persistentDataPath + filename))
		{
			FileStream file = null;
			try
			{
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new SaveDataBinder();
				file = File.Open(Application.persistentDataPath + filename, FileMode.Open);
				// The binder throws for a disallowed type; the throw lands in the catch below, so
				// a default object is returned.
				data = (T)bf.Deserialize(file);
				file.Close();
			}
			catch (Exception) {
				if (file != null ) file.Close();
				data = new T();
			}
		}
		else {
			data = new T();
		}
	}
	
	public void Save(T data, string filename)
	{
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(Application.persistentDataPath + filename);
		bf.Serialize(file, data);
		file.Close();
	}
	
	
	/// <summary>
	/// Overwrites the file with a fresh default and hands that same object back.
	/// </summary>
	public void DeleteProgress(out T data, string filename) {
		data = new T();
		Save(data, filename);
	}
	
	public bool HasSaveFile(string filename) {
		return System.IO.File.Exists(Application.persistentDataPath + filename);
	}
	
	public void DeleteSaveFile(string filename) {
		System.IO.File.Delete(Application.persistentDataPath + filename);
	}
}

internal sealed class SaveDataBinder : SerializationBinder {
	public override Type BindToType(string assemblyName, string typeName) {
		var type = Type.GetType(typeName + ", " + assemblyName);
		
		if (type == null || !IsAllowed(type)) {
			throw new SerializationException("Type is not allowed in save data: " + typeName);
		}
		
		return type;
	}
	
	/// <summary>
	/// Arrays are judged by element type and generic collections by each type argument, so
	/// Dictionary&lt;int, bool&gt; passes while a List of a type from another assembly does not.
	/// Delegate types are refused before the assembly check, so even delegates defined here are
	/// rejected.
	/// </summary>
	private static bool IsAllowed(Type type) {
		if (type.IsArray) return IsAllowed(type.GetElementType());
		if (typeof(Delegate).IsAssignableFrom(type)) return false;
		if (type.IsPrimitive || type == typeof(string)) return true;
		if (type.Assembly == typeof(SaveDataBinder).Assembly) return true;
		
		if (type.Namespace == "System.Collections.Generic") {
			foreach (var argument in type.GetGenericArguments()) {
				if (!IsAllowed(argument)) return false;
			}
			
			return true;
		}
		
		return false;
	}
}
