// Stand-in for the Easy Save 2 asset: the type, writer and reader that custom ES2 types build on.
using System;
using System.Collections.Generic;
using System.IO;

public abstract class ES2Type
{
	public byte key;
	public Type type;

	protected ES2Type(Type type) { this.type = type; }

	public abstract void Write(object data, ES2Writer writer);
	public abstract object Read(ES2Reader reader);

	/// <summary>
	/// Only float is registered here, so Write&lt;T&gt; with any other element type throws
	/// KeyNotFoundException; the real asset registers ES2Types for many built-in types.
	/// </summary>
	internal static readonly Dictionary<Type, ES2Type> types = new Dictionary<Type, ES2Type>() { { typeof(float), new ES2_float() } };
}

public sealed class ES2_float : ES2Type
{
	public ES2_float() : base(typeof(float)) { key = 3; }
	public override void Write(object data, ES2Writer writer) { writer.writer.Write((float)data); }
	public override object Read(ES2Reader reader) { return reader.reader.ReadSingle(); }
}

public class ES2Writer
{
	public BinaryWriter writer;
	public ES2Writer(Stream stream) { writer = new BinaryWriter(stream); }

	/// <summary>The length, then each element.</summary>
	public void Write<T>(T[] param)
	{
		writer.Write(param.Length);
		foreach (T v in param) ES2Type.types[typeof(T)].Write(v, this);
	}
}

public class ES2Reader
{
	public BinaryReader reader;
	public ES2Reader(Stream stream) { reader = new BinaryReader(stream); }

	public T[] ReadArray<T>(ES2Type type)
	{
		var values = new T[reader.ReadInt32()];
		for (int i = 0; i < values.Length; i++) values[i] = (T)type.Read(this);
		return values;
	}
}
