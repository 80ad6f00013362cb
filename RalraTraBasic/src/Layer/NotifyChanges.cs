using System;
using System.ComponentModel;
using System.Linq.Expressions;
using RalraTra.Basic.Util;

namespace RalraTra.Basic.Layer
{
	/// <summary>
	/// Base of view models and components that tell bindings about changed properties.
	/// </summary>
	public abstract class NotifyChanges : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// The property is named by an expression, e.g. () => Current.
		/// </summary>
		protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
		{
			RaisePropertyChanged(DotNetUtil.GetMemberName(property));
		}
	}
}
