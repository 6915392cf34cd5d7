/*
 * Collection<T> sends Add, Insert, the indexer's set, Remove and Clear through the four overrides,
 * so each change raises Changed once, after the base has applied it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mail
{
/// <summary>
/// A list that raises Changed after each change of its items.
/// </summary>
internal class NotifyingList<T> : Collection<T> {
	public event EventHandler Changed;

	/// <summary>
	/// Items are added one at a time, so Changed fires once per item rather than once for the
	/// range.
	/// </summary>
	public void AddRange(IEnumerable<T> items) {
		foreach (var item in items) {
			Add(item);
		}
	}

	protected override void InsertItem(int index, T item) {
		base.InsertItem(index, item);
		OnChanged();
	}

	protected override void SetItem(int index, T item) {
		base.SetItem(index, item);
		OnChanged();
	}

	protected override void RemoveItem(int index) {
		base.RemoveItem(index);
		OnChanged();
	}

	protected override void ClearItems() {
		base.ClearItems();
		OnChanged();
	}

	private void OnChanged() {
		Changed?.Invoke(this, EventArgs.Empty);
	}
}
}
