using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;

namespace Alririo
{
	public static class AppEx
	{
		private static class Cache
		{
			/// <summary>
			/// PublicationOnly lets racing threads each compute the path, but only one value is
			/// kept; CreateDataPath may run more than once, and the existence check covers that.
			/// </summary>
			public readonly static Lazy<String> CommonApplicationDataPath = new Lazy<string>(() => CreateDataPath(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)), LazyThreadSafetyMode.PublicationOnly);
			public readonly static Lazy<String> LocalApplicationDataPath = new Lazy<string>(() => CreateDataPath(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CompanyName, ProductName), LazyThreadSafetyMode.PublicationOnly);
			public readonly static Lazy<String> CompanyApplicationDataPath = new Lazy<string>(() => CreateDataPath(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CompanyName), LazyThreadSafetyMode.PublicationOnly);
		} // class Cache

		/// <summary>
		/// Gets the path for application files that are accessible to all users.
		/// </summary>
		public static string CommonApplicationDataPath { get { return Cache.CommonApplicationDataPath.Value; } }

		/// <summary>
		/// Gets the process's primary module file path.
		/// </summary>
		public static string ExecutablePath
		{
			get
			{
				return System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			}
		} // prop ExecutablePath

		/// <summary>
		/// Gets the path for application data files for the current user. The current user is defined as the
		/// Windows user account of the calling thread. If the calling thread is impersonating, the folder path
		/// returned is for the impersonated user.
		/// </summary>
		public static string LocalApplicationDataPath { get { return Cache.LocalApplicationDataPath.Value; } }

		/// <summary>
		/// Gets the path for application data files for the current user. The current user is defined as the
		/// Windows user account of the calling thread. If the calling thread is impersonating, the folder path
		/// returned is for the impersonated user.
		/// </summary>
		public static string CompanyApplicationDataPath { get { return Cache.CompanyApplicationDataPath.Value; } }

		/// <summary>
		/// Gets the name of the company associated with the application.
		/// </summary>
		public static string CompanyName
		{
			get
			{
				String result = String.Empty;
				var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
				var companyAttributes = (AssemblyCompanyAttribute[])assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), true);
				if ((companyAttributes != null) && (companyAttributes.Length != 0))
				{
					result = companyAttributes[0].Company;
				}
				if (String.IsNullOrEmpty(result) && (assembly.EntryPoint != null))
				{
					// Fallback: the first namespace segment of the entry point type, e.g.
					// "Acme.Tools.App" gives "Acme".
					result = assembly.EntryPoint.DeclaringType.Namespace;
					if (result != null)
					{
						int index = result.IndexOf('.');
						if (index >= 0)
						{
							result = result.Substring(0, index);
						}
					}
				}
				if (String.IsNullOrEmpty(result) && (assembly.EntryPoint != null))
				{
					result = assembly.EntryPoint.DeclaringType.FullName;
				}
				return result;
			}
		} // prop CompanyName

		/// <summary>
		///  Gets the product name associated with this application.
		/// </summary>
		public static string ProductName
		{
			get
			{
				String result = String.Empty;
				var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
				var prodAttributes = (AssemblyProductAttribute[])assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), true);
				if ((prodAttributes != null) && (prodAttributes.Length != 0))
				{
					result = prodAttributes[0].Product;
				}
				if (String.IsNullOrEmpty(result) && (assembly.EntryPoint != null))
				{
					result = assembly.EntryPoint.DeclaringType.Namespace;
					if (result != null)
					{
						// Fallback: the last namespace segment; a trailing dot keeps the whole
						// namespace.
						int index = result.LastIndexOf('.');
						if ((index >= 0) && (index < result.Length - 1))
						{
							result = result.Substring(index + 1);
						}
					}
					if (String.IsNullOrEmpty(result))
					{
						result = assembly.EntryPoint.DeclaringType.FullName;
					}
				}
				return result;
			}
		} // prop ProductName

		/// <summary>
		/// Gets the product version associated with this application.
		/// </summary>
		public static string ProductVersion
		{
			get
			{
				string version = String.Empty;
				var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
				var info = Attribute.GetCustomAttribute(assembly, typeof(AssemblyInformationalVersionAttribute)) as AssemblyInformationalVersionAttribute;
				if (info != null)
				{
					version = info.InformationalVersion;
				}
				// Order of preference: informational version, then file version, then the assembly
				// version.
				if (String.IsNullOrEmpty(version))
				{
					var fileVersion = Attribute.GetCustomAttribute(assembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
					if (fileVersion != null)
					{
						version = fileVersion.Version;
					}
				}
				if (String.IsNullOrEmpty(version))
				{
					version = assembly.GetName().Version.ToString();
				}
				return version;
			}
		} // prop ProductVersion

		/// <summary>
		/// Gets creates the path based on the specified base path, with company and product subfolder.
		/// </summary>
		private static String CreateDataPath(string basePath)
		{
			// CompanyName and ProductName are read on every call, so the result follows the
			// attributes of the assemblies at that time.
			String path = Path.Combine(Path.Combine(basePath, CompanyName), ProductName);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			return path;
		} // func CreateDataPath

		/// <summary>
		/// Gets creates the path based on the specified base path and subfolders.
		/// </summary>
		private static String CreateDataPath(string basePath, params string[] subfolders)
		{
			// Subfolders are appended in order, e.g. base, company, product gives
			// base\company\product; the folder is created when it does not exist.
			var path = subfolders.Aggregate(basePath, (acc, value) => Path.Combine(acc, value));
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			return path;
		} // func CreateDataPath
	} // class AppEx
} // namespace Alririo
