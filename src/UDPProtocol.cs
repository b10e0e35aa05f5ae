/*
 * Serializes fixed-layout messages to and from byte buffers. Each Write or Set helper stores or
 * reads one value at an offset and returns the offset just past it, so struct methods such as
 * TypeA.WriteToBuffer chain calls field by field. BitConverter determines the byte order, which is
 * the machine's native order. If the buffer is too short, the copy or conversion throws.
 */
using UnityEngine;

using System;
using System.Runtime.InteropServices;

public static class UDPProtocol {
	
	public interface IBufferWriter {
		int WriteToBuffer(byte[] buffer, int offset);
	}
	
	public enum EServerErrorCode {
		eNone,
		eInvalidRequest,
		eServerBusy,
		eDBError,
	}	

	public enum EUDPCommand {
		cSize= 0,
		cConnection,
		cDisconnection,
		cDisconnected,
		
		cNone
	}

	/// <summary>
	/// The command comes first, then the ID, six bytes in all, matching the 2 and 4 bytes the write
	/// and read methods advance.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Size=2+4)]
	public struct TypeA : IBufferWriter {
		public ushort	command;
		public uint 	nID;
		
		public int WriteToBuffer(byte[] buffer, int offset) {
			offset = WriteValueToBuffer(buffer, offset, command);
			offset = WriteValueToBuffer(buffer, offset, nID);
			
			return offset;
		}
		
		/// <summary>
		/// Reads the fields in the same order that WriteToBuffer writes them; starting at offset 0,
		/// it returns 6.
		/// </summary>
		public int SetFromBuffer(byte[] buffer, int offset)  {
			offset = SetValueFromBuffer(buffer, offset, ref command);
			offset = SetValueFromBuffer(buffer, offset, ref nID);
			
			return offset;
		}
	};	
		
	// Utility
	public static int WriteValueToBuffer(byte[] buffer, int offset, byte   value) {
		buffer[offset] = value;
		return offset + 1;
	}
	public static int WriteValueToBuffer(byte[] buffer, int offset, ushort value) {
		Byte[] bytes = BitConverter.GetBytes(value);
		Buffer.BlockCopy(bytes, 0, buffer, offset, bytes.Length);
		return offset + 2;
	}
	public static int WriteValueToBuffer(byte[] buffer, int offset, uint 	value) {
		Byte[] bytes = BitConverter.GetBytes(value);
		Buffer.BlockCopy(bytes, 0, buffer, offset, bytes.Length);
		return offset + 4;		
	}
	public static int WriteValueToBuffer(byte[] buffer, int offset, int   value) {
		Byte[] bytes = BitConverter.GetBytes(value);
		Buffer.BlockCopy(bytes, 0, buffer, offset, bytes.Length);
		return offset + 4;		
	}
	public static int WriteValueToBuffer(byte[] buffer, int offset, float  value) {
		Byte[] bytes = BitConverter.GetBytes(value);
		Buffer.BlockCopy(bytes, 0, buffer, offset, bytes.Length);
		return offset + 4;
	}
	/// <summary>
	/// Writes a fixed-width field of length bytes, and the offset always advances by length. With
	/// length 8, "hello" takes 5 bytes plus the zero, and "abcdefghij" is cut to 7 bytes. Bytes
	/// after the zero keep their old values, and the cut can split a multibyte UTF-8 character.
	/// </summary>
	public static int WriteValueToBuffer(byte[] buffer, int offset, string value, int length) {
		byte[] encoded = System.Text.Encoding.UTF8.GetBytes(value);
		// The text and its terminator stay inside the field.
		int count = Math.Min(encoded.Length, length - 1);
		
		Buffer.BlockCopy(encoded, 0, buffer, offset, count);
		buffer[offset + count] = 0x00;
		
		return offset + length;
	}
	public static int SetValueFromBuffer(byte[] buffer, int offset, ref byte   outValue) {
		outValue = buffer[offset];
		
		return offset + 1;
	}
	public static int SetValueFromBuffer(byte[] buffer, int offset, ref ushort outValue) {
		outValue = BitConverter.ToUInt16(buffer, offset);
		
		return offset + 2;
	}
	public static int SetValueFromBuffer(byte[] buffer, int offset, ref uint   outValue) {
		outValue = BitConverter.ToUInt32(buffer, offset);
		return offset + 4;
	}
	public static int SetValueFromBuffer(byte[] buffer, int offset, ref int   outValue) {
		outValue = BitConverter.ToInt32(buffer, offset);
		return offset + 4;
	}
	public static int SetValueFromBuffer(byte[] buffer, int offset, ref float  outValue) {
		outValue = BitConverter.ToSingle(buffer, offset);
		return offset + 4;
	}
	/// <summary>
	/// Copies a field of length bytes and sets outOffset past all of it. If no zero byte is found,
	/// the whole field is decoded as text.
	/// </summary>
	public static string GetValueFromBuffer(byte[] buffer, int offset, ref int outOffset, int length) {
		byte[] tempBytes = new byte[length];
		
		Array.Copy(buffer, offset, tempBytes, 0, length);
		
		outOffset = offset + length;
		// The text ends at its terminator; the zeros after it are padding.
		int end = Array.IndexOf(tempBytes, (byte)0x00);
		
		return System.Text.Encoding.UTF8.GetString(tempBytes, 0, end < 0 ? length : end);
	}
};
