/*
 * Thread-safe queue of player requests. Producers call AddQuery, and a consumer calls GetQuery,
 * which drops stale requests that come before the latest open or close request. All access to the
 * shared list goes through a lock on that list.
 */
using System.Collections.Generic;

namespace MediaPlayer.Helpers
{
    public class QueryHelper
    {
        /// <summary>
        /// Shared between producer and consumer threads; it is locked on itself and never exposed.
        /// </summary>
        private readonly List<QueryBuilder> _requests = new List<QueryBuilder>();

        public void AddQuery(QueryBuilder queryBuilder)
        {
            lock (_requests)
            {
                _requests.Add(queryBuilder);
            }
        }

        /// <summary>
        /// Returns the oldest remaining request, or null when the list is empty. First it scans
        /// from the newest entry backwards for the most recent OpenFile or CloseFile and removes
        /// everything before it. For example, [Play, Open, Seek, Close, Pause] finds Close at index
        /// 3, trims the list to [Close, Pause] and returns Close. With no open or close request,
        /// the oldest entry is returned unchanged.
        /// </summary>
        public QueryBuilder GetQuery()
        {
            lock (_requests)
            {
                if(_requests.Count > 0)
                {
                for (var index = _requests.Count - 1; index >= 0; index--)
                    {
                        if (_requests[index].Request == ERequestType.OpenFile || _requests[index].Request == ERequestType.CloseFile)
                        {
                            _requests.RemoveRange(0, index);
                            break;
                        }
                    }
                    var result = _requests[0];
                    _requests.RemoveAt(0);
                    return result; 
                }
            }
            return null;
        }

        /// <summary>
        /// A plain mutable pair of a request kind and an untyped parameter object; the consumer has
        /// to know which parameter type goes with each request.
        /// </summary>
        public class QueryBuilder
        {
            private object _parameters;
            private ERequestType _request;
            public QueryBuilder(ERequestType request, object parameters)
            {
                Request = request;
                Parameters = parameters;
            }

            public ERequestType Request
            {
                get { return _request; }
                set { _request = value; }
            }

            public object Parameters
            {
                get { return _parameters; }
                set { _parameters = value; }
            }
        }
    }
}
