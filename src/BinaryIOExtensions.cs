/*
 * Writes Vector2, Vector3 and Transform values to a BinaryWriter as 32-bit floats, and reads them
 * back from a BinaryReader. Each Read method takes exactly what its Write counterpart wrote, in
 * the same order. The data carries no tags or lengths, so reads must follow the same sequence as
 * the writes. Each float is four bytes: a Vector2 takes 8 bytes, a Vector3 12, and a transform 40
 * (three position, four rotation and three scale floats).
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Writes and reads Unity values as plain floats, for the hotspot data MAUHotspot keeps on disk.
/// A transform is its local position, local rotation (x, y, z, w) and local scale.
/// </summary>
public static class BinaryIOExtensions
{
    public static void WriteVector2(this BinaryWriter writer, Vector2 value)
    {
        writer.Write(value.x);
        writer.Write(value.y);
    }

    public static Vector2 ReadVector2(this BinaryReader reader)
    {
        float x = reader.ReadSingle();
        float y = reader.ReadSingle();
        return new Vector2(x, y);
    }

    public static void WriteVector3(this BinaryWriter writer, Vector3 value)
    {
        writer.Write(value.x);
        writer.Write(value.y);
        writer.Write(value.z);
    }

    public static Vector3 ReadVector3(this BinaryReader reader)
    {
        float x = reader.ReadSingle();
        float y = reader.ReadSingle();
        float z = reader.ReadSingle();
        return new Vector3(x, y, z);
    }

    public static void WriteTransform(this BinaryWriter writer, Transform transform)
    {
        writer.WriteVector3(transform.localPosition);
        Quaternion rotation = transform.localRotation;
        writer.Write(rotation.x);
        writer.Write(rotation.y);
        writer.Write(rotation.z);
        writer.Write(rotation.w);
        writer.WriteVector3(transform.localScale);
    }

    public static void ReadTransform(this BinaryReader reader, Transform transform)
    {
        transform.localPosition = reader.ReadVector3();
        // The rotation components come back in the order WriteTransform wrote them: x, y, z, then
        // w.
        float x = reader.ReadSingle();
        float y = reader.ReadSingle();
        float z = reader.ReadSingle();
        float w = reader.ReadSingle();
        transform.localRotation = new Quaternion(x, y, z, w);
        transform.localScale = reader.ReadVector3();
    }
}
