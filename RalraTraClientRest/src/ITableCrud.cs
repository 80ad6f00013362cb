using System;
using System.Collections.Generic;

namespace RalraTra.ClientRest
{
	/// <summary>
	/// The service side of one table: items are created, updated and deleted one at a time, and the
	/// whole set is read back through a callback.
	/// </summary>
	public interface ITableCrud<T>
	{
		void Create(T item);

		void Update(T item);

		void Delete(T item);

		void ReadSet(Action<IEnumerable<T>> callback);

		bool IsLoaded { get; set; }
	}
}
