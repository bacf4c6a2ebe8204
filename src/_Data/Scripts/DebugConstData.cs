/*
 * Loads the debug effect resource name table as soon as the object is built and frees it on
 * Release.
 */
using UnityEngine;

public class DebugConstData {
	private const int nMaxDebugEffectResourceName = 2048;

	ConstBaseDataArray<ConstDebugEffectResourceName> __debugEffectResourceName;

	public DebugConstData () {
		Read ();
	}

	public ConstBaseDataArray<ConstDebugEffectResourceName> debugEffectResourceName	{
		get { return __debugEffectResourceName; }
	}

	void Read () {
		// Reads the "_DebugEffectResourceName" table, holding at most 2048 entries.
		__debugEffectResourceName	= ConstBaseData.ReadNormal<ConstDebugEffectResourceName> ( "_DebugEffectResourceName", nMaxDebugEffectResourceName, null, false );
	}

	void ReleaseOne<Type> ( ref ConstBaseDataArray<Type> dataArray ) where Type : ConstBaseData, new () {
		if ( dataArray != null ) {
			dataArray.Release ();
		}
		// Clears the reference through ref, so a second Release finds null and skips the release
		// call.
		dataArray = null;
	}

	public void Release () {
		ReleaseOne<ConstDebugEffectResourceName> ( ref __debugEffectResourceName );
	}
}
