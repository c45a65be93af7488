/*
 * Three 8-byte structs each hold one 64-bit field and share the same two static helpers. CopyFrom
 * and Release cast the struct pointer to vtkSmartPointerBase*, which is also 8 bytes, and pass it
 * to Module1.gm or Module1.hd.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
unsafe struct SmartPointerHandle
{
	private long _pointer;

	[SpecialName]
	public static void CopyFrom(SmartPointerHandle* destination, SmartPointerHandle* source)
	{
		// A null destination skips the call entirely; the source pointer is passed on without any
		// check.
		if (destination != null)
		{
			Module1.gm((vtkSmartPointerBase*)destination, (vtkSmartPointerBase*)source);
		}
	}

	[SpecialName]
	public static void Release(SmartPointerHandle* pointer)
	{
		// Unlike CopyFrom, Release makes no null check before the call.
		Module1.hd((vtkSmartPointerBase*)pointer);
	}
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
unsafe struct SmartPointerSlot
{
	private long _pointer;

	[SpecialName]
	public static void CopyFrom(SmartPointerSlot* destination, SmartPointerSlot* source)
	{
		if (destination != null)
		{
			Module1.gm((vtkSmartPointerBase*)destination, (vtkSmartPointerBase*)source);
		}
	}

	[SpecialName]
	public static void Release(SmartPointerSlot* pointer)
	{
		Module1.hd((vtkSmartPointerBase*)pointer);
	}
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
unsafe struct SmartPointerCell
{
	private long _pointer;

	[SpecialName]
	public static void CopyFrom(SmartPointerCell* destination, SmartPointerCell* source)
	{
		if (destination != null)
		{
			Module1.gm((vtkSmartPointerBase*)destination, (vtkSmartPointerBase*)source);
		}
	}

	[SpecialName]
	public static void Release(SmartPointerCell* pointer)
	{
		Module1.hd((vtkSmartPointerBase*)pointer);
	}
}
