/*
 * Packs ints, floats, bools and strings into one byte array through a BinaryWriter over a
 * MemoryStream, and reads them back through a BinaryReader over the given bytes. Nothing in the
 * bytes marks a value's type, so values must be read in the same order and types they were
 * written.
 */
using System.IO;

// writes values one after another into bytes, and reads them back in the same order
public class BelviriaByteSerializer
{
	private MemoryStream stream;
	private BinaryWriter writer;
	private BinaryReader reader;
	
	/// <summary>
	/// An instance made this way only writes, since no reader is created.
	/// </summary>
	public BelviriaByteSerializer()
	{
		stream = new MemoryStream();
		writer = new BinaryWriter(stream);
	}
	
	public BelviriaByteSerializer(byte[] data)
	{
		stream = new MemoryStream(data);
		reader = new BinaryReader(stream);
	}
	
	public byte[] ByteArray
	{
		get
		{
			// Flush pushes buffered bytes into the stream before ToArray copies the whole stream.
			writer.Flush();
			return stream.ToArray();
		}
	}
	
	public void Serialize(int value)
	{
		writer.Write(value);
	}
	
	public void Serialize(float value)
	{
		writer.Write(value);
	}
	
	public void Serialize(bool value)
	{
		writer.Write(value);
	}
	
	public void Serialize(string value)
	{
		// A null string is written as empty, so it reads back as "" and not null.
		writer.Write(value ?? string.Empty);
	}
	
	public int DeserializeInt()
	{
		return reader.ReadInt32();
	}
	
	public float DeserializeFloat()
	{
		return reader.ReadSingle();
	}
	
	public bool DeserializeBool()
	{
		return reader.ReadBoolean();
	}
	
	public string DeserializeString()
	{
		return reader.ReadString();
	}
}
