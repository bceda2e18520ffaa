using System;
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : Singleton<PoolManager>
{
	private List<Component> pooled = new List<Component>();

	// A repooled object of that type (and name, when one is given), else a new one.
	public Component GetObjectOfType(Type _type, string _name)
	{
		var obj = pooled.Find(o => o.GetType() == _type && (string.IsNullOrEmpty(_name) || o.gameObject.name == _name));
		if (obj == null)
		{
			return new GameObject(string.IsNullOrEmpty(_name) ? _type.Name : _name).AddComponent(_type);
		}
		pooled.Remove(obj);
		obj.gameObject.SetActive(true);
		return obj;
	}

	public void Repool(Component _obj)
	{
		_obj.gameObject.SetActive(false);
		_obj.transform.SetParent(transform);
		pooled.Add(_obj);
	}
}
