/*
 * UITable with an empty Sort override, so no sorting is applied.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyUITable : UITable {

	protected override void Sort (List<Transform> list)
	{
	}


}
