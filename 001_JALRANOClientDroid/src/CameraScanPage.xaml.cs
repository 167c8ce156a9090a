/*
 * Defines MaskType, an enum of three mask choices.
 */
using Android.OS;
using Android.Views;
using CameraPreview.Droid;

namespace JALRANO.Client.Droid
{
	public enum MaskType
	{
		/// <summary>
		/// Values start at one, so default(MaskType) is 0, which names no member.
		/// </summary>
		None = 1,
		Clear = 2,
		Black = 3,
	}
}
