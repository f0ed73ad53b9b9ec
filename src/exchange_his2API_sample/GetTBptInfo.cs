/*
 * Plain data holder with seven string properties and an integer EncodeData, laid out like the
 * other request models here.
 */
namespace exchange_his2API_sample
{
    public class GetTBptInfo
    {
        public string HOS_ID { get; set; }
        public string IDNO { get; set; }
        public string PRSN_ID { get; set; }
        public string MSG_ID { get; set; }
        public string ANAMNESIS { get; set; }
        public string GET_TYPE { get; set; }
        public string Signature { get; set; }
        public int EncodeData { get; set; }
    }
}
