using System;
using System.Linq.Expressions;

namespace RalraTra.Basic.Util
{
	public static class DotNetUtil
	{
		/// <summary>
		/// Name of the member that the expression reads, e.g. "ProductName" for
		/// () => GlobalsBasic.Instance.ProductName.
		/// </summary>
		public static string GetMemberName<T>(Expression<Func<T>> expression)
		{
			Expression body = expression.Body;
			// A value type read as object comes wrapped in a conversion.
			if (body is UnaryExpression unary)
				body = unary.Operand;
			return ((MemberExpression)body).Member.Name;
		}
	}
}
