/*
 * Plain holder of three string properties with no behaviour.
 */
namespace exchange_his2API_sample
{
    public class GetLARSMAPPINGptInfo
    {
        public string HOS_ID { get; set; }
        public string GET_TYPE { get; set; }
        public string TABLE { get; set; }
    }
}
