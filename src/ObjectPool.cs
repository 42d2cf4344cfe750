/*
 * Fixed-size pool of reusable objects: Allocate appends new items, and Get hands out the first
 * free one and marks it used. Release and Clear mark items free again without resetting their
 * values.
 */
using System.Collections.Generic;

public class ObjectPoolItem<T>
{
    public T value;
    public bool used;
}

public class ObjectPool<T> where T : new()
{
    private readonly List<ObjectPoolItem<T>> items = new List<ObjectPoolItem<T>>();

    public void Allocate(int numItems)
    {
        for (int n = 0; n < numItems; ++n)
        {
            ObjectPoolItem<T> pooledObject = new ObjectPoolItem<T>();
            pooledObject.value = new T();
            pooledObject.used = false;
            items.Add(pooledObject);
        }
    }

    public void Clear()
    {
        for (int n = 0; n < items.Count; ++n)
        {
            items[n].used = false;
        }
    }
    
    public void Release(ObjectPoolItem<T> item)
    {
        item.used = false;
    }
    
    public ObjectPoolItem<T> Get()
    {
        for (int n = 0; n < items.Count; ++n)
        {
            if (!items[n].used)
            {
                items[n].used = true;
                return items[n];
            }
        }
        // Returns null when every item is in use; the pool never grows by itself.
        return null;
    }
    
    public ObjectPoolItem<T> GetByIndex(int index)
    {
        // Returns an item whether or not it is in use, and null for an index at or past the end.
        if (index < items.Count)
        {
            return items[index];
        }
        return null;
    }
    
    public int Size()
    {
        return items.Count;
    }
}
