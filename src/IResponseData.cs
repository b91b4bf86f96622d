using System;

namespace Library.Core
{
    /// <summary>
    /// Base of every reply record. It keeps the id of the reply the record was parsed from.
    /// </summary>
    public abstract class IResponseData
    {
        public int m_ResponseId;

        public IResponseData(int id)
        {
            m_ResponseId = id;
        }
    }
}
