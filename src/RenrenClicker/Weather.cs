/*
 * This machine's city and that city's weather, from the lookup addresses in the settings; "" when
 * they can't be reached.
 */
namespace RenrenClicker
{
    using System.Configuration;
    using System.Text;
    using System.Web;

    public class Weather
    {
        public static string CITYURL = ConfigurationManager.AppSettings["CITYURL"];
        public static string WEATHERURL = ConfigurationManager.AppSettings["WEATHERURL"];
        private PubCode pcode = new PubCode();

        public string getCityName()
        {
            return this.pcode.Transfer(CITYURL, "", "GET", "", null, Encoding.UTF8);
        }

        public string getCityWeather()
        {
            return this.pcode.Transfer(WEATHERURL + "?city=" + HttpUtility.UrlEncode(this.getCityName()), "", "GET", "", null, Encoding.UTF8);
        }
    }
}
