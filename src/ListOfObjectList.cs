/*
 * Stores each Add call's arguments as one row; Get casts a field back to T, which must match the
 * stored type.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class ListOfObjectList {
    List<List<object> > ll = new List<List<object> >();
    public ListOfObjectList() {
	}
    public int Count() {
	    return ( ll.Count );
	}
    public void Add(params object[] args) {
	    ll.Add( new List<object>(args) );
	}
    public T Get<T>(int rownum, int fieldnum) {
	    return ( (T)ll[rownum][fieldnum] );
	}
}
