/*
 * Bit flags a caller ORs together to choose, for position, rotation and scale, whether attaching
 * keeps or resets the child's local value. Keep flags fill the low three bits and reset flags the
 * next three.
 */
using System;

namespace Telsatix.GameLibrary
{
	/// <summary>
	/// Options for attaching one GameObject to another.
	/// Some options have no effect depending on the method.
	/// </summary>
	[Flags]
	public enum AttachChildOptions
	{
		/// <summary>
		/// None is zero, so it selects nothing for any part, and the type does not block setting
		/// Keep and Reset for one part, e.g. 0x1|0x8 = 0x9.
		/// </summary>
		None = 0,
		
		/// <summary>
		/// When attaching, keep the child's original local position.
		/// </summary>
		KeepLocalPosition = 0x1,
		/// <summary>
		/// When attaching, keep the child's original local rotation.
		/// </summary>
		KeepLocalRotation = 0x2,
		/// <summary>
		/// When attaching, keep the child's original local scale.
		/// </summary>
		KeepLocalScale = 0x4,
		/// <summary>
		/// When attaching, reset the child's local position to the default value.
		/// </summary>
		ResetLocalPosition = 0x8,
		/// <summary>
		/// When attaching, reset the child's local rotation to the default value.
		/// </summary>
		ResetLocalRotation = 0x10,
		/// <summary>
		/// When attaching, reset the child's local scale to the default value.
		/// </summary>
		ResetLocalScale = 0x20,
		
		/// <summary>
		/// Combination of KeepLocalPosition, KeepLocalRotation, and KeepLocalScale.
		/// </summary>
		KeepLocalTransform = 0x7,
		/// <summary>
		/// Combination of ResetLocalPosition, ResetLocalRotation, and ResetLocalScale.
		/// </summary>
		ResetLocalTransform = 0x38,
	}
}
