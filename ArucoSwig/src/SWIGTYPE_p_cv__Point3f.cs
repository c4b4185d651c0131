/*
 * Keeps a native pointer inside a HandleRef so native calls receive it while this wrapper stays
 * alive.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_cv__Point3f {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_cv__Point3f(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_cv__Point3f() {
    // Produces a zero handle with no owner.
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_cv__Point3f obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
