/*
 * Holds the zoom and pan state for an editor's image: a fixed list of zoom presets, commands that
 * step the zoom up or down through those presets or apply one directly, and three tool flags.
 * Every action reaches the image through GetImageViewModel and does nothing when the editor or its
 * image is null. The static constructor registers a cursor for each tool type in
 * TypeCursorConverter.CursorTypes, once per application domain. Release drops the commands, the
 * editor reference and the preset list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Controls;
using Valvobex.Atlas.Wpf.UI.Converters;
using Valvobex.Atlas.Wpf.UI.Interfaces;
using Valvobex.Atlas.Wpf.UI.Tools;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
	public class EditorZoomViewModel : Observable, IRelease
	{
		#region Nested Types

		/// <summary>
		/// These empty subclasses act only as type markers: the flag setters assign new instances
		/// to ImageViewModel.Tool, and the static constructor keys cursors by these types.
		/// </summary>
		public class ZoomInTool : DummyTool
		{
		}

		public class ZoomOutTool : DummyTool
		{
		}

		public class PanTool : DummyTool
		{
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Runs once, before the class is first used; if a .cur resource is not found, that tool
		/// type gets no registered cursor.
		/// </summary>
		static EditorZoomViewModel()
		{
			AddCursor(typeof(PanTool), "Hand");
			AddCursor(typeof(ZoomInTool), "ZoomIn");
			AddCursor(typeof(ZoomOutTool), "ZoomOut");
		}

		#endregion

		#region Constructor

		public EditorZoomViewModel(EditorViewModel editorViewModel)
		{
			this.editorViewModel = editorViewModel;
		}

		#endregion

		#region Private methods

		private ImageViewModel GetImageViewModel()
		{
			// Returns null when either the editor or its image is missing, and every caller treats
			// null as "do nothing".
			return (editorViewModel == null || editorViewModel.ImageViewModel == null) ? null : editorViewModel.ImageViewModel;
		}

		/// <summary>
		/// Only the sign of step matters: a positive step moves to the nearest preset scale
		/// strictly above the current one, a negative step to the nearest one strictly below, and
		/// zero changes nothing.
		/// </summary>
		private void ZoomInOut(int step, Point point)
		{
			ImageViewModel imageViewModel = GetImageViewModel();
			if (imageViewModel == null)
			{
				return;
			}
			ZoomParameters currentParameters = imageViewModel.ZoomParameters;

			// Drops the IsOriginal entry and the Fit entry, so stepping visits only the Normal
			// scales 0.5 through 10.
			IEnumerable<ZoomParameters> filteredPresets = Presets
				.Where(x => !x.IsOriginal && x.ViewKind != ZoomViewKind.Fit);

			List<ZoomParameters> items = null;
			if (step > 0)
			{
				// For example, a current scale of 1.5 steps in to 2 and out to 1. A scale between
				// presets, such as 2.7, steps in to 3. At scale 10, stepping in leaves the list
				// empty, so the zoom stays as it is.
				items = filteredPresets.OrderBy(x => x.Scale)
					.Where(x => x.Scale > currentParameters.Scale)
					.ToList();
			}
			else if (step < 0)
			{
				items = filteredPresets.OrderByDescending(x => x.Scale)
					.Where(x => x.Scale < currentParameters.Scale)
					.ToList();
			}

			if (items != null && items.Count > 0)
			{
				imageViewModel.ZoomParameters = items.First();
			}
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Built on first access and cached until Release. The Normal entries run in descending
		/// scale and share the position (NaN, NaN), followed by an IsOriginal entry at scale 1 and
		/// a Fit entry that sets only ViewKind.
		/// </summary>
		public List<ZoomParameters> Presets
		{
			get
			{
				if (presets == null)
				{
					Point point = new Point(double.NaN, double.NaN);
					presets = new[]
								{
									new ZoomParameters()
										{
											ViewKind = ZoomViewKind.Normal,
											Scale = 10,
											Position = point
										},
									new ZoomParameters()
										{
											ViewKind = ZoomViewKind.Normal,
											Scale = 5,
											Position = point
										},
									new ZoomParameters()
										{
											ViewKind = ZoomViewKind.Normal,
											Scale = 4,
											Position = point
										},
									new ZoomParameters()
										{
											ViewKind = ZoomViewKind.Normal,
											Scale = 3,
											Position = point
										},
									new ZoomParameters()
										{
											ViewKind = ZoomViewKind.Normal,
											Scale = 2,
											Position = point
										},
									new ZoomParameters()
										{
											ViewKind = ZoomViewKind.Normal,
											Scale = 1.5,
											Position = point
										},
									new ZoomParameters()
										{
											ViewKind = ZoomViewKind.Normal,
											Scale = 1,
											Position = point
										},
									new ZoomParameters()
										{
											ViewKind = ZoomViewKind.Normal,
											Scale = 0.5,
											Position = point
										},
									new ZoomParameters()
										{
											ViewKind = ZoomViewKind.Normal,
											Scale = 1,
											IsOriginal = true,
											Position = point
										},
									new ZoomParameters
										{
											ViewKind = ZoomViewKind.Fit
										}
								}.ToList();
				}
				return presets;
			}
		}

		/// <summary>
		/// Setting true installs a new PanTool on the image. Setting false only clears the flag and
		/// leaves the image's tool in place. An unchanged value raises no notification, and the
		/// other two flags are not touched here.
		/// </summary>
		public bool IsPanToolEnabled
		{
			get
			{
				return isPanToolEnabled;
			}
			set
			{
				if (isPanToolEnabled == value)
				{
					return;
				}

				isPanToolEnabled = value;

				if (value)
				{
					ImageViewModel imageViewModel = GetImageViewModel();
					if (imageViewModel != null)
					{
						imageViewModel.Tool = new PanTool();
					}
				}

				OnPropertyChanged(() => IsPanToolEnabled);
			}
		}

		/// <summary>
		/// Same pattern as IsPanToolEnabled, but setting true installs a ZoomInTool.
		/// </summary>
		public bool IsZoomInToolEnabled
		{
			get
			{
				return isZoomInToolEnabled;
			}
			set
			{
				if (isZoomInToolEnabled == value)
				{
					return;
				}

				isZoomInToolEnabled = value;

				if (value)
				{
					ImageViewModel imageViewModel = GetImageViewModel();
					if (imageViewModel != null)
					{
						imageViewModel.Tool = new ZoomInTool();
					}
				}

				OnPropertyChanged(() => IsZoomInToolEnabled);
			}
		}

		/// <summary>
		/// Same pattern as IsPanToolEnabled, but setting true installs a ZoomOutTool.
		/// </summary>
		public bool IsZoomOutToolEnabled
		{
			get
			{
				return isZoomOutToolEnabled;
			}
			set
			{
				if (isZoomOutToolEnabled == value)
				{
					return;
				}

				isZoomOutToolEnabled = value;

				if (value)
				{
					ImageViewModel imageViewModel = GetImageViewModel();
					if (imageViewModel != null)
					{
						imageViewModel.Tool = new ZoomOutTool();
					}
				}

				OnPropertyChanged(() => IsZoomOutToolEnabled);
			}
		}

		#endregion

		#region Commands

		/// <summary>
		/// Applies the command parameter as given, so this path can reach the Fit and IsOriginal
		/// entries that stepping skips.
		/// </summary>
		private void ApplyPreset(ZoomParameters preset)
		{
			ImageViewModel imageViewModel = GetImageViewModel();
			if (imageViewModel != null)
			{
				imageViewModel.ZoomParameters = preset;
			}
		}

		public ICommand ApplyPresetCommand
		{
			get
			{
				// Created on first access and cached; Release clears the cache, and the next
				// access creates a new command.
				return applyPresetCommand ?? (applyPresetCommand = new DelegateCommand<ZoomParameters>(ApplyPreset));
			}
		}

		public ICommand ZoomOutCommand
		{
			get
			{
				// Steps the zoom out by one preset; the Point command parameter is passed through.
				return zoomOutCommand ?? (zoomOutCommand = new DelegateCommand<Point>(delegate(Point point)
				                                                            {
				                                                                ZoomInOut(-1, point);
				                                                            }));
			}
		}

		public ICommand ZoomInCommand
		{
			get
			{
				return zoomInCommand ?? (zoomInCommand = new DelegateCommand<Point>(delegate(Point point)
				    														{
				    														    ZoomInOut(1, point);
				    														}));
			}
		}
		#endregion

		#region IRelease implementation

		/// <summary>
		/// After Release, the command getters and Presets rebuild on their next access, but
		/// editorViewModel stays null, so every image action becomes a no-op.
		/// </summary>
		public void Release()
		{
			applyPresetCommand = zoomInCommand = zoomOutCommand = null;
			editorViewModel = null;
			if (presets != null)
			{
				presets.Clear();
				presets = null;
			}
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Looks up the embedded resource named "Valvobex.Atlas.Wpf.UI.Editor.Resources." +
		/// iconName + ".cur" in the assembly that defines type, for example "...Resources.Hand.cur"
		/// for PanTool.
		/// </summary>
		private static void AddCursor(Type type, string iconName)
		{
			string strDir = "Valvobex.Atlas.Wpf.UI.Editor.Resources";

			System.IO.Stream stream = type.Assembly.GetManifestResourceStream(strDir + "." + iconName + ".cur");

			if (stream != null)
			{
				Cursor cursor = new Cursor(stream);

				TypeCursorConverter.CursorTypes.Add(type, cursor);
			}
		}

		#endregion

		#region Private fields

		/// <summary>
		/// The only path to the image. It is set by the constructor and cleared by Release.
		/// </summary>
		private EditorViewModel editorViewModel;

		private List<ZoomParameters> presets;
		private bool isPanToolEnabled;
		private bool isZoomInToolEnabled;
		private bool isZoomOutToolEnabled;
		private ICommand applyPresetCommand;
		private ICommand zoomOutCommand;
		private ICommand zoomInCommand;
		#endregion
	}
}
