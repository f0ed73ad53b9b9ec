/*
 * Plain data holder of six string properties and one integer EncodeData, with no behaviour of its
 * own.
 */
namespace exchange_his2API_sample
{
    public class GetHIVDRInfoAPI
    {
        public string HOS_ID { get; set; }
        public string FUNC_DATE { get; set; }
        public string PRSN_ID { get; set; }
        public string PTNT_ID { get; set; }
        public string GET_TYPE { get; set; }
        public string Signature { get; set; }
        public int EncodeData { get; set; }
    }
}
