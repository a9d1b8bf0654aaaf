/*
 * Request and response bodies for the list queries, marked Serializable so JSON can fill them: a
 * QueryRequest carries a RequestCondition of filters plus a company and an order, and each list
 * response holds its entries under list.
 */
using System;
using System.Collections.Generic;

namespace Assets.QuateDor.ZHouse.Common
{
    /// <summary>
    /// Body of the list queries; empty strings mean "not set".
    /// </summary>
    [Serializable]
    public class QueryRequest
    {
        public RequestCondition condition;
        public string companyId;
        public string orders;
    }

    [Serializable]
    public class RequestCondition
    {
        public string createUserId;
        public string categoryCode;
        public string nameOrCode;
    }

    [Serializable]
    public class BlockListResponse
    {
        public List<BlockBaseData> list;
    }

    [Serializable]
    public class TilingListResponse
    {
        public List<TilingBaseData> list;
    }
}
