using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.WebParams.Base;

namespace TorroRex.Common.Extensions
{
    /// <summary>Filtering, sorting and paging of a query by the list parameters of a request.</summary>
    public static class QueryableExtensions
    {
        /// <summary>
        /// Keeps the rows that match every parameter that has a value and names a property of the
        /// row: a text is looked for anywhere in the property, ignoring case; a name ending in From
        /// or To bounds the property it starts with; any other value must equal the property.
        /// </summary>
        public static IQueryable<T> FilterBy<T>(this IQueryable<T> query, WebParameters parameters)
        {
            var row = Expression.Parameter(typeof(T), "row");
            foreach (var parameter in parameters.GetType().GetProperties())
            {
                var value = parameter.GetValue(parameters);
                if (value == null || parameter.DeclaringType == typeof(WebParameters))
                    continue;

                var name = parameter.Name;
                var comparison = ExpressionType.Equal;
                if (name.EndsWith("From") || name.EndsWith("To"))
                {
                    comparison = name.EndsWith("From") ? ExpressionType.GreaterThanOrEqual : ExpressionType.LessThanOrEqual;
                    name = name.Substring(0, name.Length - (name.EndsWith("From") ? 4 : 2));
                }
                var property = typeof(T).GetProperty(name);
                if (property == null)
                    continue;

                Expression member = Expression.Property(row, property);
                Expression body = value is string text
                    ? Expression.Call(typeof(NpgsqlDbFunctionsExtensions), nameof(NpgsqlDbFunctionsExtensions.ILike), null,
                        Expression.Constant(EF.Functions), member, Expression.Constant("%" + text + "%"))
                    : Expression.MakeBinary(comparison, member, Expression.Convert(Expression.Constant(value), property.PropertyType));
                query = query.Where(Expression.Lambda<Func<T, bool>>(body, row));
            }
            return query;
        }

        /// <summary>Sorts by the property the Sort parameter names (descending with a leading '-'), else by Id.</summary>
        public static IQueryable<T> SortBy<T>(this IQueryable<T> query, WebParameters parameters)
        {
            var sort = string.IsNullOrEmpty(parameters.Sort) ? "Id" : parameters.Sort;
            var name = sort.TrimStart('-');
            var property = typeof(T).GetProperties().FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (property == null)
                return query;
            var row = Expression.Parameter(typeof(T), "row");
            var key = Expression.Lambda(Expression.Property(row, property), row);
            var call = Expression.Call(typeof(Queryable), sort.StartsWith("-") ? nameof(Queryable.OrderByDescending) : nameof(Queryable.OrderBy),
                new[] { typeof(T), property.PropertyType }, query.Expression, Expression.Quote(key));
            return query.Provider.CreateQuery<T>(call);
        }

        public static BaseListResponse<T> ToListResponse<T>(this IEnumerable<T> rows)
        {
            var list = rows.ToList();
            return new BaseListResponse<T> { Data = list, Count = list.Count };
        }

        /// <summary>The page the parameters ask for (pages count from 1).</summary>
        public static IQueryable<T> Page<T>(this IQueryable<T> query, WebParameters parameters)
        {
            return query.Skip((Math.Max(parameters.Page, 1) - 1) * parameters.PerPage).Take(parameters.PerPage);
        }
    }
}
