// Starts the stand-ins for the servers that the service in src/ talks to, at the addresses
// that its web.config (the one argument) names: SQL Server and the WooCommerce shop.
using System.Text.RegularExpressions;
using System.Xml.Linq;

var config = XDocument.Load(args[0]);
string Setting(string key) => config.Descendants("add").First(a => (string)a.Attribute("key") == key).Attribute("value").Value;
string connection = config.Descendants("add").First(a => a.Attribute("connectionString") != null).Attribute("connectionString").Value;
Shop.Start(Setting("baseUrl"), Setting("consumerKey"), Setting("consumerSecret"));
SqlServer.Run(int.Parse(Regex.Match(connection, @"Data Source=[^,;]*,(\d+)").Groups[1].Value), Path.Combine(AppContext.BaseDirectory, "seed.txt"));
