using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Two-item tuple
/// </summary>
/// <typeparam name="T0">Type of the first item</typeparam>
/// <typeparam name="T1">Type of the second item</typeparam>
internal struct Pair<T0, T1>
	: IComparable<Pair<T0, T1>>
	, IEquatable<Pair<T0, T1>>
{
	/// <summary>Item</summary>
	public T0 first;
	/// <summary>Item</summary>
	public T1 second;
	/// <summary>Constructor</summary>
	public Pair(T0 first, T1 second)
	{
		this.first = first;
		this.second = second;
	}

	private delegate bool FirstEqualityDelegate(T0 x, T0 y);
	private delegate bool SecondEqualityDelegate(T1 x, T1 y);
	private delegate int FirstComparerDelegate(T0 x, T0 y);
	private delegate int SecondComparerDelegate(T1 x, T1 y);
	/// <summary>
	/// The default comparers are bound once per closed generic type and reused by every comparison.
	/// </summary>
	private static FirstComparerDelegate _comparer0 = System.Collections.Generic.Comparer<T0>.Default.Compare;
	private static SecondComparerDelegate _comparer1 = System.Collections.Generic.Comparer<T1>.Default.Compare;
	private static FirstEqualityDelegate _equals0 = System.Collections.Generic.EqualityComparer<T0>.Default.Equals;
	private static SecondEqualityDelegate _equals1 = System.Collections.Generic.EqualityComparer<T1>.Default.Equals;

	/// <summary>Equality comparison for T0</summary>
	public static bool FirstEquals(T0 x, T0 y) { return _equals0(x, y); }
	/// <summary>Equality comparison for T1</summary>
	public static bool SecondEquals(T1 x, T1 y) { return _equals1(x, y); }
	/// <summary>Comparison by the first item</summary>
	public static int CompareFirst(Pair<T0, T1> x, Pair<T0, T1> y) { return _comparer0(x.first, y.first); }
	/// <summary>Comparison by the first item, descending</summary>
	public static int CompareFirstDescending(Pair<T0, T1> x, Pair<T0, T1> y) { return -1 * _comparer0(x.first, y.first); }
	/// <summary>Comparison by the second item</summary>
	public static int CompareSecond(Pair<T0, T1> x, Pair<T0, T1> y) { return _comparer1(x.second, y.second); }
	/// <summary>Comparison by the second item, descending</summary>
	public static int CompareSecondDescending(Pair<T0, T1> x, Pair<T0, T1> y) { return -1 * _comparer1(x.second, y.second); }

	/// <summary>Strongly-typed comparison</summary>
	public int CompareTo(Pair<T0, T1> other) { return CompareFirst(this, other); }
	/// <summary>Strongly-typed comparison</summary>
	public bool Equals(Pair<T0, T1> other) { return FirstEquals(first, other.first) && SecondEquals(second, other.second); }
}

/// <summary>
/// Three-item tuple
/// </summary>
/// <typeparam name="T0">Type of the first item</typeparam>
/// <typeparam name="T1">Type of the second item</typeparam>
/// <typeparam name="T2">Type of the third item</typeparam>
internal struct Triple<T0, T1, T2>
	: IComparable<Triple<T0, T1, T2>>
	, IEquatable<Triple<T0, T1, T2>>
{
	/// <summary>First item</summary>
	public T0 first;
	/// <summary>Second item</summary>
	public T1 second;
	/// <summary>Third item</summary>
	public T2 third;
	/// <summary>Constructor</summary>
	public Triple(T0 first, T1 second, T2 third)
	{
		this.first = first;
		this.second = second;
		this.third = third;
	}

	/// <summary>Comparison by the first item</summary>
	public static int CompareFirst(Triple<T0, T1, T2> x, Triple<T0, T1, T2> y)
	{
		return System.Collections.Generic.Comparer<T0>.Default.Compare(x.first, y.first);
	}
	/// <summary>Comparison by the first item, descending</summary>
	public static int CompareFirstDescending(Triple<T0, T1, T2> x, Triple<T0, T1, T2> y)
	{
		// Swapping the arguments gives descending order without negation.
		return Triple<T0, T1, T2>.CompareFirst(y, x);
	}
	/// <summary>Comparison by the second item</summary>
	public static int CompareSecond(Triple<T0, T1, T2> x, Triple<T0, T1, T2> y)
	{
		return System.Collections.Generic.Comparer<T1>.Default.Compare(x.second, y.second);
	}
	/// <summary>Comparison by the second item, descending</summary>
	public static int CompareSecondDescending(Triple<T0, T1, T2> x, Triple<T0, T1, T2> y)
	{
		return Triple<T0, T1, T2>.CompareSecond(y, x);
	}
	/// <summary>Comparison by the third item</summary>
	public static int CompareThird(Triple<T0, T1, T2> x, Triple<T0, T1, T2> y)
	{
		return System.Collections.Generic.Comparer<T2>.Default.Compare(x.third, y.third);
	}
	/// <summary>Comparison by the third item, descending</summary>
	public static int CompareThirdDescending(Triple<T0, T1, T2> x, Triple<T0, T1, T2> y)
	{
		return Triple<T0, T1, T2>.CompareThird(y, x);
	}
	/// <summary>Strongly-typed comparison</summary>
	public int CompareTo(Triple<T0, T1, T2> other)
	{
		// As with Pair, only the first item decides the order, while equality checks all three.
		return Triple<T0, T1, T2>.CompareFirst(this, other);
	}
	/// <summary>Strongly-typed equality</summary>
	public bool Equals(Triple<T0, T1, T2> other)
	{
		// Each item is compared with EqualityComparer.Default, so no item type needs to be comparable.
		return System.Collections.Generic.EqualityComparer<T0>.Default.Equals(first, other.first)
			&& System.Collections.Generic.EqualityComparer<T1>.Default.Equals(second, other.second)
			&& System.Collections.Generic.EqualityComparer<T2>.Default.Equals(third, other.third);
	}
}

/// <summary>
/// Two-item tuple list
/// </summary>
/// <typeparam name="T0">Type of the first item</typeparam>
/// <typeparam name="T1">Type of the second item</typeparam>
internal class PairList<T0, T1>
	: List<Pair<T0, T1>>
{
	/// <summary>Constructor</summary>
	public PairList() { }
	/// <summary>Constructor</summary>
	public PairList(IEnumerable<Pair<T0, T1>> collection) : base(collection) { }
	/// <summary>Constructor</summary>
	public PairList(int capacity) : base(capacity) { }

	/// <summary>Add a tuple constructed from the parameters</summary>
	public void AddPair(T0 first, T1 second)
	{
		base.Add(new Pair<T0, T1>(first, second));
	}

	/// <summary>
	/// Find the index of a tuple by returning the index of the first item that matches the given first value
	/// </summary>
	public int IndexOfFirst(T0 first)
	{
		// Returns -1 when no pair matches. The search uses equality on the first item, not
		// comparison.
		return FindIndex(x => Pair<T0, T1>.FirstEquals(x.first, first));
	}

	/// <summary>
	/// Sort the list by the first item in ascending order
	/// </summary>
	public void SortByFirst()
	{
		// List.Sort is unstable, so pairs with equal first items may change relative order.
		base.Sort(Pair<T0, T1>.CompareFirst);
	}
	/// <summary>
	/// Sort the list by the first item in the given order
	/// </summary>
	public void SortByFirstUsing(IComparer<T0> firstComparer)
	{
		// The comparer must not be null. The lambda calls it without a check, and List.Sort wraps
		// the NullReferenceException in InvalidOperationException.
		base.Sort((x, y) => firstComparer.Compare(x.first, y.first));
	}
	/// <summary>
	/// Sort the list by the first item in descending order
	/// </summary>
	public void SortByFirstDescending()
	{
		base.Sort(Pair<T0, T1>.CompareFirstDescending);
	}

	/// <summary>
	/// Sort the list by the second item in ascending order
	/// </summary>
	public void SortBySecond()
	{
		base.Sort(Pair<T0, T1>.CompareSecond);
	}
	/// <summary>
	/// Sort the list by the second item in the given order
	/// </summary>
	public void SortBySecondUsing(IComparer<T1> secondComparer)
	{
		// As with the first item, a null comparer fails only when the sort compares two items.
		base.Sort((x, y) => secondComparer.Compare(x.second, y.second));
	}
	/// <summary>
	/// Sort the list by the second item in descending order
	/// </summary>
	public void SortBySecondDescending()
	{
		base.Sort(Pair<T0, T1>.CompareSecondDescending);
	}
}
/// <summary>
/// Three-item tuple list
/// </summary>
/// <typeparam name="T0">Type of the first item</typeparam>
/// <typeparam name="T1">Type of the second item</typeparam>
/// <typeparam name="T2">Type of the third item</typeparam>
[System.Runtime.InteropServices.ComVisible(false)]
internal class TripleList<T0, T1, T2>
	: List<Triple<T0, T1, T2>>
{
	/// <summary>Constructor</summary>
	public TripleList() { }
	/// <summary>Constructor</summary>
	public TripleList(IEnumerable<Triple<T0, T1, T2>> collection) : base(collection) { }
	/// <summary>Constructor</summary>
	public TripleList(int capacity) : base(capacity) { }

	/// <summary>Add a tuple constructed from the parameters</summary>
	public void AddTriple(T0 first, T1 second, T2 third)
	{
		base.Add(new Triple<T0, T1, T2>(first, second, third));
	}

	/// <summary>
	/// Sort the list by the first item in ascending order
	/// </summary>
	public void SortByFirst()
	{
		// Sorting uses the same unstable List.Sort, so equal keys keep no order.
		base.Sort(Triple<T0, T1, T2>.CompareFirst);
	}
	/// <summary>
	/// Sort the list by the first item in descending order
	/// </summary>
	public void SortByFirstDescending()
	{
		base.Sort(Triple<T0, T1, T2>.CompareFirstDescending);
	}

	/// <summary>
	/// Sort the list by the second item in ascending order
	/// </summary>
	public void SortBySecond()
	{
		base.Sort(Triple<T0, T1, T2>.CompareSecond);
	}
	/// <summary>
	/// Sort the list by the second item in descending order
	/// </summary>
	public void SortBySecondDescending()
	{
		base.Sort(Triple<T0, T1, T2>.CompareSecondDescending);
	}

	/// <summary>
	/// Sort the list by the third item in ascending order
	/// </summary>
	public void SortByThird()
	{
		base.Sort(Triple<T0, T1, T2>.CompareThird);
	}
	/// <summary>
	/// Sort the list by the third item in descending order
	/// </summary>
	public void SortByThirdDescending()
	{
		base.Sort(Triple<T0, T1, T2>.CompareThirdDescending);
	}
}
