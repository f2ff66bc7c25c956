/*
 * Reads Common.zyid and turns it into one of five fixed names, falling back to the first name for
 * any other value.
 */
using NorlaLin;
using log4net;
using MD5JJm;
namespace NorlaLin.PublicTools
{
    public class SetUserData
    {
        public SetUserData()
        {
        }

        /// <summary>
        /// 获取专业名称
        /// </summary>
        public string getZyName()
        {
            switch (Common.zyid)
            {
                case 0:
                    return "建筑";
                case 1:
                    return "装饰";
                case 2:
                    return "安装";
                case 3:
                    return "市政";
                case 4:
                    return "园林";
                default:
                    return "建筑";
                    
            }
        }
    }
}
