using System.Collections.Generic;
using QuaroRio.Application.Entities;

namespace QuaroRio.Application
{
	/// <summary>
	/// One thing the store sells: a ball or skin (ids from 2002) or a song (its index in the song
	/// list).
	/// </summary>
	[System.Serializable]
	public class Item
	{
		public enum Type
		{
			BALL,
			SKIN,
			SONG
		}

		public Type type;
		public int id;
		public bool owned;
	}

	/// <summary>
	/// The store's items and the player's choice for each type. Owned items and choices are
	/// kept in Storage under "store.&lt;type&gt;.&lt;id&gt;" and "store.&lt;type&gt;".
	/// </summary>
	public class ControllerStore : Entity
	{
		protected List<Item> items = new List<Item>();

		/// <summary>
		/// Four balls and three skins (Fruit, Cake, Vegetable), the first of each free; one item
		/// per song of the loaded song list, priced by its Value.
		/// </summary>
		public virtual void LoadData()
		{
			items.Clear();
			for (var i = 0; i < 4; i++) Add(Item.Type.BALL, 2002 + i, i * 100);
			for (var i = 0; i < 3; i++) Add(Item.Type.SKIN, 2002 + i, i * 200);
			var songs = controller.controllers.songs.songconfig;
			if (songs != null && songs.data != null)
			{
				for (var i = 0; i < songs.data.Length; i++) Add(Item.Type.SONG, i, songs.data[i].Value);
			}
		}

		protected void Add(Item.Type type, int id, int price)
		{
			var item = new Item();
			item.type = type;
			item.id = id;
			item.owned = price <= 0 || Storage.GetBool(Key(type) + "." + id);
			items.Add(item);
		}

		protected string Key(Item.Type type)
		{
			return "store." + type.ToString().ToLower();
		}

		public virtual List<Item> GetItems(Item.Type type)
		{
			return items.FindAll(item => item.type == type);
		}

		/// <summary>
		/// The stored choice: 2002 (or 2001, random) for balls and skins, a song index for songs.
		/// A song index past the list falls back to 0.
		/// </summary>
		public virtual int GetCurrentIndex(Item.Type type)
		{
			var index = Storage.GetInt(Key(type), type == Item.Type.SONG ? 0 : 2002);
			if (type == Item.Type.SONG && items.Count > 0 && index >= GetItems(type).Count) index = 0;
			return index;
		}

		/// <summary>
		/// A random id among the items of this type that are (or are not) owned; the default id
		/// (2002, or song 0) when there is none.
		/// </summary>
		public virtual int GetRandomIndex(Item.Type type, bool owned)
		{
			var list = GetItems(type).FindAll(item => item.owned == owned);
			if (list.Count == 0) return type == Item.Type.SONG ? 0 : 2002;
			return list.Random().id;
		}
	}
}
