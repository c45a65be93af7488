/*
 * Opaque value types for native C++ objects. Each declares only one private field, while the
 * StructLayout Size fixes the whole byte size, so managed code can hold, embed or point to them
 * without touching their contents. They cover VTK classes, standard C++ exceptions, runtime host
 * interfaces, RTTI descriptors and decimation types. NativeCppClass marks each one as a native
 * class, and UnsafeValueType marks those that hold an unmanaged buffer which could be overrun. The
 * smart pointer helpers cast to vtkSmartPointerBase*, so the size of that type must stay in step
 * with theirs.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 360)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBuffer360
{
	/// <summary>
	/// The single field only gives the type some content. The declared Size of 360, not this field,
	/// sets how many bytes the type spans.
	/// </summary>
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 144)]
[UnsafeValueType]
[NativeCppClass]
internal struct vtkAbstractArray
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 128)]
[UnsafeValueType]
[NativeCppClass]
internal struct vtkCellArray
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 184)]
[UnsafeValueType]
[NativeCppClass]
internal struct vtkDataArray
{
	private long _storage;
}
/// <summary>
/// The three 8-byte handle types below share one layout but are separate types, so a pointer to one
/// cannot be used as another without a cast.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeHandle8
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeHandleAlt8
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeHandleBase8
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct vtkObjectBase
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 152)]
[UnsafeValueType]
[NativeCppClass]
internal struct vtkPoints
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 496)]
[UnsafeValueType]
[NativeCppClass]
internal struct vtkPolyData
{
	private long _storage;
}
/// <summary>
/// Its 8 bytes match SmartPointerHandle, SmartPointerSlot and SmartPointerCell, which are cast to
/// this type before being passed to Module1.gm and Module1.hd.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct vtkSmartPointerBase
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 360)]
[UnsafeValueType]
[NativeCppClass]
internal struct vtkTypeInt64Array
{
	private long _storage;
}

namespace std
{
	/// <summary>
	/// The three standard exception types below share one 24-byte size.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	[NativeCppClass]
	internal struct bad_alloc
	{
		private long _storage;
	}
	[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
	internal struct bad_array_new_length
	{
		private long _storage;
	}
	[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
	internal struct exception
	{
		private long _storage;
	}
	[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
	internal struct ExceptionPointer
	{
		private long _storage;
	}
}

namespace b
{
	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
	internal struct LanguageSupport
	{
		private long _storage;
	}
}

[StructLayout(LayoutKind.Sequential, Size = 64), NativeCppClass]
internal struct EHExceptionRecord
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ICLRRuntimeHost
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ICorRuntimeHost
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct IUnknown
{
	private long _storage;
}
/// <summary>
/// QuadricDecimation and QuadricDecimationResult are both opaque 24-byte blocks. They expose no
/// members, so managed code here cannot read their contents.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
internal struct QuadricDecimation
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
internal struct QuadricDecimationResult
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
	private long _storage;
}
/// <summary>
/// The field is an int, yet the declared 16-byte Size sets the layout. The same holds for the other
/// records below that use an int field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16), UnsafeValueType, NativeCppClass]
internal struct _GUID
{
	private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass, UnsafeValueType]
internal struct __s_GUID
{
	private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct __std_exception_data
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 36), UnsafeValueType, NativeCppClass]
internal struct _s__RTTIBaseClassDescriptor
{
	private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 20), NativeCppClass]
internal struct _s__RTTIClassHierarchyDescriptor
{
	private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass]
internal struct _s__RTTICompleteObjectLocator2
{
	private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 28), NativeCppClass]
internal struct _s__ThrowInfo
{
	private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeCell8
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 47), UnsafeValueType, NativeCppClass]
internal struct NativeRecord47
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 28), NativeCppClass]
internal struct NativeRecord28
{
	private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct NativeRecord12
{
	private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 28), NativeCppClass]
internal struct NativeRecordAlt28
{
	private int _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass, UnsafeValueType]
internal struct NativeRecord36
{
	private long _storage;
}
[StructLayout(LayoutKind.Sequential, Size = 20), NativeCppClass]
internal struct NativeRecord20
{
	private int _storage;
}
