/*
 * Base for Android parcelables: subclasses supply ToParcel and FromParcel, and the shared Creator
 * rebuilds instances by calling FromParcel on a fresh T.
 */
using System;
using Android.OS;

namespace Misarex.Droid
{
	public abstract class Parcelable<T> : Java.Lang.Object, IParcelable where T : Parcelable<T>, new()
	{
		protected abstract void ToParcel(Parcel dst, ParcelableWriteFlags flags);
		protected abstract void FromParcel (Parcel src);

		protected static readonly Creator m_Creator = new Creator();

		public sealed class Creator : Java.Lang.Object, IParcelableCreator
		{
			public Java.Lang.Object CreateFromParcel(Parcel source)
			{
				// The new() constraint lets the creator build an empty T before filling it.
				T ret = new T();
				ret.FromParcel(source);

				return ret;
			}

			public Java.Lang.Object[] NewArray(int size)
			{
				// Array covariance lets a T array serve as a Java.Lang.Object array.
				return new T[size];
			}
		}

		public void WriteToParcel (Parcel dest, ParcelableWriteFlags flags)
		{
			ToParcel(dest, flags);
		}

		public int DescribeContents ()
		{
			// Zero declares no special contents.
			return 0;
		}
	}
}
