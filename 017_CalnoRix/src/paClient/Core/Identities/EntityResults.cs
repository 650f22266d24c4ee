/*
 * Holds one page of entity results together with the token for the next page; the page and the
 * token are fixed at construction, while RequestId can be set afterwards.
 */
namespace paClient.Core.Identities
{
    public class EntityResults<T>
    {
        private readonly string nextPage;
        private string requestId;
        private readonly T[] result;

        public EntityResults(string nextPage, T[] result)
        {
            this.nextPage = nextPage;
            this.result = result;
        }

        public string NextPage => nextPage;
        public string RequestId
        {
            get => requestId;
            set => requestId = value;
        }

        public T[] Result => result;
    }
}
