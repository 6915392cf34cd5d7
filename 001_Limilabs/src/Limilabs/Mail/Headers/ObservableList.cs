using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace Limilabs.Mail.Headers;

/// <summary>
/// A list that raises <see cref="Changed"/> whenever an item is added, replaced or removed,
/// or the list is cleared.
/// </summary>
[Serializable]
class ObservableList<T> : Collection<T>
{
    [field: NonSerialized]
    public event EventHandler? Changed;

    public ObservableList()
    {
    }

    public ObservableList(IEnumerable<T> items)
        : base(new List<T>(items))
    {
    }

    /// <summary>
    /// The items converted one by one, in order, into a new (unobserved) list.
    /// </summary>
    public List<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter)
    {
        var list = new List<TOutput>(Count);
        foreach (T item in Items)
            list.Add(converter(item));
        return list;
    }

    /// <summary>
    /// The items that match, in order, in a new (unobserved) list.
    /// </summary>
    public List<T> FindAll(Predicate<T> match)
    {
        var list = new List<T>();
        foreach (T item in Items)
        {
            if (match(item))
                list.Add(item);
        }
        return list;
    }

    protected override void InsertItem(int index, T item)
    {
        base.InsertItem(index, item);
        OnChanged();
    }

    protected override void SetItem(int index, T item)
    {
        base.SetItem(index, item);
        OnChanged();
    }

    protected override void RemoveItem(int index)
    {
        base.RemoveItem(index);
        OnChanged();
    }

    protected override void ClearItems()
    {
        base.ClearItems();
        OnChanged();
    }

    void OnChanged()
    {
        Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The items' own texts joined with ", ".
    /// </summary>
    public override string ToString()
    {
        var sb = new StringBuilder();
        foreach (T item in Items)
        {
            if (sb.Length > 0)
                sb.Append(", ");
            sb.Append(item);
        }
        return sb.ToString();
    }
}
