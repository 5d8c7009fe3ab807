using UnityEngine;

/// <summary>
/// Overloads share one name by arity; at most three parameters and none return a value.
/// </summary>
public delegate void Callback(); //(A callback with no parameter and no return value.)
public delegate void Callback<T>(T arg1);//(A callback with 1 parameter and no return value.)
public delegate void Callback<T, U>(T arg1, U arg2);//(A callback with 2 parameters and no return value. )
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);//(A callback with 3 parameters and no return value. )
