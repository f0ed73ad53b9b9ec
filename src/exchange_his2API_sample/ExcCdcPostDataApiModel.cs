/*
 * Holds six string properties for a posted data message; every value, including the count, travels
 * as text.
 */
namespace exchange_his2API_sample
{
    public class ExcCdcPostDataApiModel
    {
        public string MSGID { get; set; }
        public string TIME { get; set; }
        public string DATA_TYPE { get; set; }
        public string DATA_LIST { get; set; }
        public string HOS_ID { get; set; }
        public string TOTALCOUNT { get; set; }
    }
}
