// log4net 读取 APP.exe.config 中的配置（错误写入 Logerror.txt）
[assembly: log4net.Config.XmlConfigurator(Watch = false)]
