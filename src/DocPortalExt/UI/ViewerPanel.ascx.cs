/*
 * Shows one file in an Ext.Net panel, picking the way by its lowercased extension: XML through a
 * rendering script, HTML, log, PDF and text in a frame, and TIFF as PNG pages drawn one at a time.
 * Path, page list and background job live in ViewState under keys that include the control ID. For
 * TIFF, OnLoad binds the page paths, OnAfterRender starts a job writing pages from the second on,
 * and OnPageChanged writes a still-missing page itself before ChangeImage draws it.
 * StopExtractThread cancels that job.
 */
using System;
using System.Drawing;
using DocPortalExt.UI;
using Ext.Net;
using ValroVex;
using ValroVex.OS;
using ValroVex.Threading;
using static ValroVex.Fault;
using Image = System.Drawing.Image;
using Icon = Ext.Net.Icon;

namespace DocPortalExt.UI
{
	public partial class ViewerPanel : BaseUserControl
	{
		private Job ExtractThread
		{
			get { return ViewState["Tiff.Pages.Extract" + this.ID].To<Job>(null); }
			set { ViewState["Tiff.Pages.Extract" + this.ID] = value; }
		}

		public PathItem Path
		{
			get { return ViewState[$"path{ID}"].To<string>(""); }
			set { ViewState[$"path{ID}"] = value; }
		}

		private string Extension
		{
			get { return Path.ExtensionOf().ToLower(); }
		}

		private string[] PagesFile
		{
			get
			{
				// An empty array means not yet counted, so the TIFF is opened until a count
				// succeeds and is cached; a failed read returns the empty array and caches
				// nothing.
				var res = ViewState[$"PagesFile{ID}"].To<string[]>(new string[0]);
				if (res.Length != 0)
					return res;
				try
				{
					using (ActionThrow(FaultSeverity.Warning))
					{
						using (var fs = new System.IO.FileStream(Path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
						{
							using (var img = Image.FromStream(fs))
							{
								// With 3 frames along the first frame dimension, the array holds
								// GetImagePath results for pages 1, 2 and 3.
								var fd = new System.Drawing.Imaging.FrameDimension(img.FrameDimensionsList[0]);
								var count = img.GetFrameCount(fd);
								res = new string[count];
								for (var k = 0; k < count; k++)
									res[k] = GetImagePath(Path, k + 1);
								PagesFile = res;
							}
						}
					}
				}
				catch (Exception ex)
				{
					Catch(ex);
				}
				return res;
			}
			set { ViewState[$"PagesFile{ID}"] = value; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			try
			{
				using (ActionThrow(FaultSeverity.Warning))
				{
					if (!Path.IsSet)
						return;
					var url = SiteFunc.ReverseMapPath(Path);
					// Each call replaces the loader, so it must run before Mode or listeners are
					// set on it.
					Action<string> loadUrl = delegate(string loaderUrl)
					{
						pnlViewer.Loader = new ComponentLoader();
						pnlViewer.Loader.LoadMask.ShowMask = true;
						pnlViewer.Loader.Url = loaderUrl;
					};
					switch (Extension)
					{
						case "xml":
							loadUrl(ResolveUrl("~/Scripts/XMLDisplay.min.js"));
							pnlViewer.AutoScroll = true;
							pnlViewer.Loader.Mode = LoadMode.Script;
							// Doubled braces become literal JavaScript braces; {0} puts the panel
							// ID in the #{...} client-ID token and {1} the file URL, so LoadXML
							// renders into the panel's inner container once the script has loaded.
							pnlViewer.Loader.Listeners.Load.Fn = "\r\n\t\t\t\t\t\t\t\tfunction (item, response, options) {{\r\n\t\t\t\t\t\t\t\t\tLoadXML(#{{{0}}}.id + '-innerCt', '{1}');\r\n\t\t\t\t\t\t\t\t}}".With(pnlViewer.ID, url);
							break;
						case "tif":
						case "tiff":
							pnlViewer.AutoScroll = true;
							barViewer.Show();
							pageStore.DataSource = PagesFile;
							break;
						default:
							switch (Extension)
							{
								case "htm":
								case "html":
								case "log":
								case "pdf":
								case "txt":
									loadUrl(url);
									pnlViewer.Loader.Mode = LoadMode.Frame;
									break;
							}
							break;
					}
				}
			}
			catch (Exception ex)
			{
				Catch(ex);
			}
		}

		protected void OnAfterRender(object sender, DirectEventArgs e)
		{
			try
			{
				using (ActionThrow(FaultSeverity.Warning))
				{
					switch (Extension)
					{
						case "tif":
						case "tiff":
							ExtractThread = new Job("Tiff.Pages.Extract");
							// The handler reads the ExtractThread property when it fires, not the
							// job it was attached to.
							ExtractThread.Completed += delegate { Global.Jobs.Remove(ExtractThread); };
							Global.Jobs.Add(ExtractThread);
							// Index 1 is 0-based, so the job writes page 2 onward; page 1 is
							// written when OnPageChanged asks for it.
							ExtractThread.Start(() => ExtractTiffAllPages(Path, 1));
							break;
					}
				}
			}
			catch (Exception ex)
			{
				Catch(ex);
			}
		}

		protected void OnPageChanged(object sender, DirectEventArgs e)
		{
			try
			{
				using (ActionThrow(FaultSeverity.Warning))
				{
					if (Extension != "tif" && Extension != "tiff")
						return;
					var page = e.ExtraParams["page"].To(1);
					// The invariant culture reads "1.5" the same on any server; the fallbacks are
					// page 1 and ratio 1.0.
					var ratio = new Any(e.ExtraParams["ratio"], AnyCulture.Invariant).To(1.0);
					var image = (PathItem) GetImagePath(Path, page);
					// Writes the PNG here when the background job has not written it yet.
					if (!image.FileExists())
						ExtractTiffPage(Path, page);
					ChangeImage(image, ratio);
				}
			}
			catch (Exception ex)
			{
				Catch(ex);
			}
		}

		private void ChangeImage(PathItem file, double ratio = 1.0)
		{
			try
			{
				using (ActionThrow(FaultSeverity.Warning))
				{
					X.Call("removeAllSprite", draw.BaseClientID);
					draw.RemoveAll();
					if (!file.IsSet || !file.FileExists())
						return;
					// Polls without sleeping until IsFileInUse reports false or the elapsed span's
					// Seconds part exceeds 5.
					var waitingForFile = true;
					var now = DateTime.Now;
					while (waitingForFile)
					{
						var span = DateTime.Now.Subtract(now);
						if (!file.IsFileInUse() || span.Seconds > 5)
							waitingForFile = false;
					}
					int height;
					int width;
					// Only the size is read, and the stream is closed before the browser is sent
					// the file's URL.
					using (var fs = new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read))
					{
						using (var image = Image.FromStream(fs))
						{
							height = image.Height;
							width = image.Width;
						}
					}
					draw.SetSize(width, height);
					var sprite = new Sprite
					{
						Height = height,
						SpriteID = "img" + ID,
						Src = SiteFunc.ReverseMapPath(file),
						Type = SpriteType.Image,
						X = 0,
						Y = 0,
						Width = width
					};
					draw.Add(sprite);
					sprite.Show(true);
					// The sprite keeps the image's own size; the client resize function then
					// scales it by ratio.
					X.Call("resize", draw.BaseClientID, ratio);
				}
			}
			catch (Exception ex)
			{
				Catch(ex);
			}
		}

		private PathItem[] ExtractTiffAllPages(PathItem file, int start = 0)
		{
			// Slots before start stay null and the loop ends early on cancellation; with 4 pages
			// and start 1, pages 2 to 4 are written and pages[0] is null.
			if (start < 0)
				start = 0;
			var pages = new PathItem[PagesFile.Length];
			using (var taskControl = new TaskControl(null))
			{
				for (var index = start; index < pages.Length && !taskControl.Canceled; ++index)
					pages[index] = ExtractTiffPage(file, index + 1);
			}
			return pages;
		}

		private PathItem ExtractTiffPage(PathItem file, int page)
		{
			// Page is 1-based while SelectActiveFrame is 0-based; an existing PNG is not
			// rewritten.
			var path = (PathItem) GetImagePath(file, page);
			if (!path.FileExists())
			{
				try
				{
					using (ActionThrow(FaultSeverity.Warning))
					{
						using (var fs = new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read))
						{
							using (var image = Image.FromStream(fs))
							{
								var fd = new System.Drawing.Imaging.FrameDimension(image.FrameDimensionsList[0]);
								image.SelectActiveFrame(fd, page - 1);
								image.Save(path, System.Drawing.Imaging.ImageFormat.Png);
								fs.Close();
								fs.Dispose();
								image.Dispose();
							}
						}
					}
				}
				catch (Exception ex)
				{
					// The path is returned even when saving failed; ChangeImage checks that the
					// file exists before drawing.
					Catch(ex, path, file);
				}
			}
			return path;
		}

		public Icon GetIcon()
		{
			var icon = Icon.PageStart;
			switch (Extension)
			{
				case "htm":
				case "html":
					icon = Icon.GlobeEdit;
					break;
				case "pdf":
					icon = Icon.PageAttachment;
					break;
				case "tif":
				case "tiff":
					icon = Icon.PageMultiple16;
					break;
				case "log":
				case "txt":
					icon = Icon.PageText;
					break;
				case "xml":
					icon = Icon.PageCode;
					break;
			}
			return icon;
		}

		private static string GetImagePath(PathItem file, int page = -1)
		{
			// The PNG sits next to the source, named from file.Name(false) plus "_2.png" for page
			// 2, or ".png" alone when page is negative.
			return page > -1
				? $"{file.Parent()}\\{file.Name(false)}_{page}.png"
				: $"{file.Parent()}\\{file.Name(false)}.png";
		}

		internal void StopExtractThread()
		{
			// A second call returns at once, because the last step clears the ViewState entry.
			if (ExtractThread == null)
				return;
			if (ExtractThread.IsRunning)
				ExtractThread.Cancel();
			Global.Jobs.Remove(ExtractThread);
			ExtractThread.Dispose();
			ExtractThread = null;
		}
	}
}
