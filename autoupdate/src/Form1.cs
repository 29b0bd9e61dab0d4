/*
 * Updates a desktop program from a server while showing local and server versions and a progress
 * bar. Form1_Load starts StartUpdate on a worker thread, which reads the local version from
 * config.xml and fetches an XML update list. If the server version is newer, it downloads each
 * listed file into an Update folder under the program directory. The form's fields are shared
 * between threads: the worker sets version strings and byte counters, a progress thread reads
 * them, and UI changes are posted with BeginInvoke. StartSetup then runs on the UI thread, ends
 * running copies of the program, copies the staged files over the installed ones, records the new
 * version and restarts the program.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;
using System.Text.RegularExpressions;

namespace autoupdate
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Folder path on the server that is put between the host and each file name; the update
		/// list's downloadpath node replaces it.
		/// </summary>
		private string downloadPath = "/soft/taojinbi/";

		/// <summary>
		/// Local record of the installed version; StartUpdate reads it, and SaveLocalVersion
		/// creates or updates it.
		/// </summary>
		private string configFile = Application.StartupPath + "\\config.xml";

		private string LocalVersion;
		private string ServerVersion;

		private int updateFilesCount;
		/// <summary>
		/// Total bytes expected from the update list's totalbyte node; StartUpdate sets it to 1
		/// before reading the list, which keeps it nonzero as a divisor.
		/// </summary>
		private int updateFileSizeAll;
		private int downingFileSize;
		/// <summary>
		/// Bytes downloaded so far, added up across DownFile calls and read by the progress thread.
		/// </summary>
		private int downedFileSize;
		private List<string> updateFiles;

		/// <summary>
		/// Worker running StartUpdate, kept so that closing the form can abort it.
		/// </summary>
		private Thread DownThread;
		public Form1()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 把String类型的versio拆分成package.major.minor.revision等几部分
		/// </summary>
		private List<int> GetVersion(string v)
		{
			List<int> varr = new List<int>();
			//初始化varr为1.0.0.0
			varr.Add(1);
			varr.Add(0);
			varr.Add(0);
			varr.Add(0);

			if (Regex.IsMatch(v, @"([0-9]+)\.([0-9]+)\.([0-9]+)\.([0-9]+)", RegexOptions.IgnoreCase))
			{
				Match match = Regex.Match(v, @"([0-9]+)\.([0-9]+)\.([0-9]+)\.([0-9]+)", RegexOptions.IgnoreCase);
				//依次加入varr
				for (int i = 1; i < match.Groups.Count; i++)
				{
					varr.Add(Convert.ToInt32(match.Groups[i].Value));
				}
			}
			else if (Regex.IsMatch(v, @"([0-9]+)\.([0-9]+)\.([0-9]+)", RegexOptions.IgnoreCase))
			{
				Match match = Regex.Match(v, @"([0-9]+)\.([0-9]+)\.([0-9]+)", RegexOptions.IgnoreCase);
				for (int i = 1; i < match.Groups.Count; i++)
				{
					varr.Add(Convert.ToInt32(match.Groups[i].Value));
				}
			}
			return varr;
		}
		//比较两个版本
		private int CompareVersions(List<int> v1, List<int> v2)
		{
			//前者比后者大返回1
			//先给短的那个数组补上元素0，以便两个数组左右对应
			while (v1.Count > v2.Count)
			{
				// Pads the shorter list with zeros so [1,2] against [1,2,1] compares as [1,2,0]
				// against [1,2,1].
				v2.Add(0);
			}
			while (v1.Count < v2.Count)
			{
				v1.Add(0);
			}

			// The first differing part decides the result; in that example index 2 gives 0 < 1, so
			// it returns -1.
			for (int i = 0; i < v1.Count; i++)
			{
				if (v1[i] < v2[i])
				{
					return -1;
				}
				else if (v1[i] > v2[i])
				{
					return 1;
				}
			}

			//相等
			return 0;
		}

		private void SaveLocalVersion()
		{
			// A missing file is written as new XML; an existing one only has its version and
			// update nodes changed, so other nodes are kept.
			if (!File.Exists(configFile)) //文件不存在，则创建
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><application><version>" + ServerVersion + "</version><name>淘金币全额兑换商品查询工具</name><update>" + DateTime.Now.ToString("yyyy-MM-dd") + "</update></application>");
				doc.Save(configFile);
				doc = null;
			}
			else //文件已存在，则更新
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(configFile);

					XmlNode version = doc.SelectSingleNode("/application/version");
					if (version != null)
					{
						version.InnerText = ServerVersion;
					}

					XmlNode update = doc.SelectSingleNode("/application/update");
					if (update != null)
					{
						update.InnerText = DateTime.Now.ToString("yyyy-MM-dd");
					}

					doc.Save(configFile);
					doc = null;
				}
				catch { }
			}
		}

		private void StartUpdate() 
		{
			updateFileSizeAll = 1;
			LocalVersion = "1.0.0.0";
			bool needToUpdate = false;

			// Without a config file the installed version stays 1.0.0.0.
			if (File.Exists(configFile))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(configFile);
				XmlNode version = doc.SelectSingleNode("/application/version");
				if (version != null)
				{
					LocalVersion = version.InnerText;
				}
				doc = null;
			}

			// GetUpdateList returns an empty string on any download failure, and the next check
			// treats that as a failed fetch.
			string updateList = GetUpdateList("http://updates.example/soft/taojinbi/updatelist.xml");
			if (updateList != "")
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(updateList);
				XmlNode version = doc.SelectSingleNode("/application/version");
				if (version != null)
				{
					ServerVersion = version.InnerText;

					//下载文件路径
					XmlNode dp = doc.SelectSingleNode("/application/downloadpath");
					if (dp != null)
					{
						downloadPath = dp.InnerText;
					}

					//总下载字节
					XmlNode tb = doc.SelectSingleNode("/application/totalbyte");
					if (tb != null)
					{
						updateFileSizeAll = Convert.ToInt32(tb.InnerText);
					}

					// If the list has no version node, this is skipped and needToUpdate stays
					// false, so the updater exits below without a message.
					if (CompareVersions(GetVersion(ServerVersion), GetVersion(LocalVersion)) > 0)
					{
						needToUpdate = true;
						//更新文件列表
						updateFiles = new List<string>();

						XmlNodeList files = doc.SelectNodes("/application/files/item");
						if (files != null && files.Count > 0)
						{
							foreach (XmlNode node in files)
							{
								//只接受位于程序目录和临时目录之内的文件
								if (IsInsideFolder(Application.StartupPath + "\\Update\\", node.InnerText)
									&& IsInsideFolder(Application.StartupPath + "\\", node.InnerText))
								{
									updateFiles.Add(node.InnerText);
								}
							}
						}
					}
					else
					{
						// Both calls run on the UI thread; OnShowMessage closes the form after the
						// message.
						this.BeginInvoke(new EventHandler(UpdateUI));//更新当前版本信息
						this.BeginInvoke(new EventHandler(OnShowMessage), new object[2] { "你计算机上安装的已经是最新版本（" + LocalVersion + "）了,不需要升级。", EventArgs.Empty });
						return;
					}
				}
				doc = null;
			}
			else
			{
				this.BeginInvoke(new EventHandler(OnShowMessage), new object[2] { "获取更新列表失败，请稍后重试！", EventArgs.Empty });
				return;
			}

			this.BeginInvoke(new EventHandler(UpdateUI));//更新当前版本信息
			if (needToUpdate)
			{
				this.BeginInvoke(new EventHandler(UpdateUI));
				if (updateFiles != null)
				{
					// The progress thread reads downedFileSize while this loop raises it.
					Thread pb = new Thread(subPrgBar);//进度条在自己的线程里等待，不占用界面线程
					pb.IsBackground = true;
					pb.Start();
					updateFilesCount = updateFiles.Count;
					for (int i = 0; i < updateFilesCount; i++)
					{
						// One failed file stops the run, and nothing is copied into place.
						if (!DownFile(updateFiles[i]))
						{
							this.BeginInvoke(new EventHandler(OnShowMessage), new object[2] { "下载更新文件失败，请稍后重试！", EventArgs.Empty });
							return;
						}
					}
				}
			}
			else
			{
				this.BeginInvoke(new MethodInvoker(Application.Exit));
				return;
			}

			this.BeginInvoke(new EventHandler(UpdateUI));//更新当前版本信息
			// Posted to the UI thread, where StartSetup does the install.
			this.BeginInvoke(new MethodInvoker(StartSetup));
		}

		private string GetUpdateList(string url)
		{
			try
			{
				WebClient wc = new WebClient();
				byte[] data = wc.DownloadData(url);

				return Encoding.UTF8.GetString(data);
			}
			catch
			{
				return "";
			}
		}

		private bool IsInsideFolder(string baseDir, string relativePath)
		{
			try
			{
				// The trailing separator keeps a sibling folder whose name starts with the same
				// text from passing the prefix test.
				string basePath = Path.GetFullPath(baseDir);
				if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					basePath += Path.DirectorySeparatorChar;
				}
				// Any failure in resolving the path counts as outside.
				string fullPath = Path.GetFullPath(baseDir + relativePath.Replace("/", "\\"));
				return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
			}
			catch
			{
				return false;
			}
		}

		private string getFileName(string filepath)
		{
			return filepath.Substring(filepath.LastIndexOf("/") + 1);
		}

		private void initDir(string filePath)
		{
			filePath = filePath.Replace("/", "\\");
			// Keeps everything up to and including the last backslash, so the file's folder can be
			// created before writing or copying.
			string filedir = filePath.Substring(0, filePath.LastIndexOf("\\") + 1);
			try
			{
				if (!Directory.Exists(filedir))
				{
					Directory.CreateDirectory(filedir);
				}
			}
			catch { }
		}

		private bool DownFile(string fileName)
		{
			try
			{
				WebClient wc = new WebClient();
				byte[] data = wc.DownloadData("http://updates.example" + downloadPath + fileName);
				downingFileSize = data.Length;
				downedFileSize += downingFileSize;

				string newFilesPath = Application.StartupPath + "\\Update\\";//下载的新文件临时保存的位置 否则要是目标文件正在运行中就会替换失败
				string filePath = newFilesPath + fileName.Replace("/", "\\");
				initDir(filePath);

				// FileMode.CreateNew throws if the file exists, so a copy from an earlier run is
				// removed first.
				if (File.Exists(filePath))//如果文件存在就先删除
				{
					File.Delete(filePath);
				}

				using (FileStream fs = new FileStream(filePath, FileMode.CreateNew))
				{
					fs.Write(data, 0, data.Length);
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		private void StartSetup()
		{
			// Process names are compared in lower case, so running copies of the program are ended
			// under any casing.
			Process[] ps = Process.GetProcesses();
			for (int i = 0; i < ps.Length; i++)
			{
				//关闭已运行的
				if (ps[i].ProcessName.ToLower() == "taojinbi")
				{
					ps[i].Kill();
				}
			}

			//防止进程没完全退出，等等
			System.Threading.Thread.Sleep(1000);

			for (int j = 0; j <= updateFilesCount - 1; j++)
			{
				string newFilesPath = Application.StartupPath + "\\Update\\" + updateFiles[j].Replace("/", "\\");
				string targetPath = Application.StartupPath + "\\" + updateFiles[j].Replace("/", "\\");
				initDir(targetPath);

				// File.Copy is called without overwriting, so the old target must be deleted
				// first.
				if (File.Exists(targetPath))
				{
					File.Delete(targetPath);
				}
				File.Copy(newFilesPath, targetPath, false);
			}

			//更新本地版本信息文件
			SaveLocalVersion();

			MessageBox.Show("更新完毕！程序将重新启动。");

			//重新启动程序
			string mainProcessPath = Application.StartupPath + "\\Taojinbi.exe";
			if (File.Exists(mainProcessPath))
			{
				Process.Start(mainProcessPath);
			}

			Application.Exit();
		}

		private void UpdateUI(object sender, EventArgs e)
		{
			lblLocalVer.Text = LocalVersion;
			lblServerVer.Text = ServerVersion;
		}

		private void OnShowMessage(object sender, EventArgs e)
		{
			// The message text arrives as sender, because StartUpdate passes it as the first
			// BeginInvoke argument.
			MessageBox.Show(this, sender.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

			System.Threading.Thread.Sleep(100);
			Close();
		}

		private void InvokePrgBar()
		{
			if (prgBar.Value < 100)
			{
				// The 100L keeps the multiplication in long so large byte counts don't overflow.
				// For example, 500 of 2000 bytes gives 25, and the value is capped at 100.
				prgBar.Value = Math.Min(100, (int)((100L * downedFileSize) / updateFileSizeAll));
				prgBar.Update();
			}
		}

		private void subPrgBar()
		{
			this.BeginInvoke(new MethodInvoker(prgBar.Show));
			// Refreshes once a second for at most 61 ticks, stopping early when the byte total is
			// reached.
			for (int i = 0; i <= 60; i++)
			{
				System.Threading.Thread.Sleep(1000);
				this.BeginInvoke(new MethodInvoker(InvokePrgBar));
				if (downedFileSize >= updateFileSizeAll)
				{
					break;
				}
			}
		}

		private void Form1_Load(object sender, EventArgs e)
		{
			DownThread = new Thread(StartUpdate);
			DownThread.Start();
		}

		private void Form1_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				// Aborting stops a download still running when the form closes; any exception from
				// Abort is ignored.
				DownThread.Abort();
			}
			catch { }
		}
	}
}
