// Stand-in for VTK's smart-pointer copy and release routines, which the native half of this
// C++/CLI module linked in; no VTK package is served. Compiled into VtkCLI.

/// <summary>
/// Copy and release of a vtkSmartPointerBase slot.
/// </summary>
internal static unsafe class Module1
{
    /// <summary>
    /// Makes the destination hold the source's pointer.
    /// </summary>
    internal static void gm(vtkSmartPointerBase* destination, vtkSmartPointerBase* source)
    {
        *destination = *source;
    }

    /// <summary>
    /// Empties the slot.
    /// </summary>
    internal static void hd(vtkSmartPointerBase* pointer)
    {
        *pointer = default;
    }
}
