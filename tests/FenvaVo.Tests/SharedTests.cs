/*
 * Tests for the shared library: visual managers and their painting, localized strings, licence
 * providers, control state serialization, image strip lists, drawing helpers, XML parsing helpers
 * and global notifications. The Fill and Signature helpers paint through a manager onto an
 * off-screen bitmap and reduce the result to sampled colours. Tests therefore compare looks by
 * pixels rather than by class. Tests that change process-wide state restore it in finally blocks,
 * or change it only inside a using scope. That state includes the current look, the localize
 * ResourceManager, the licence grant, the window corner setting, the locale XML and notifier
 * handlers. Tests that can raise modal dialogs run their code through ClosingDialogs, so no user
 * is needed to dismiss them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using FenvaVo.Shared;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;
using Xunit;

namespace FenvaVo.Tests
{
	public class SharedTests
	{
		/// <summary>
		/// Constructing this control runs LicenseManager.Validate against the library's licence
		/// provider. A refused licence therefore surfaces as an exception from the constructor.
		/// </summary>
		[LicenseProvider(typeof(DORVANEXLicenseProvider))]
		class LicensedProbe : Control
		{
			public LicensedProbe()
			{
				LicenseManager.Validate(typeof(LicensedProbe), this);
			}
		}

		/// <summary>
		/// Its UsageMode is fixed at construction, so a provider can be asked once as at run time
		/// and once as at design time without a designer host.
		/// </summary>
		class Context : LicenseContext
		{
			readonly LicenseUsageMode m_mode;
			public Context(LicenseUsageMode mode) { m_mode = mode; }
			public override LicenseUsageMode UsageMode => m_mode;
		}

		// Runs action while a timer closes every modal dialog it opens (the evaluation screen, or
		// the message box ReadDate shows when Mono's registry gives the default text for a missing
		// key); returns how many evaluation screens were shown.
		static int ClosingDialogs(Action action)
		{
			// A set, because the timer can see the same screen on more than one tick before it
			// closes; counting distinct forms keeps each screen at one.
			HashSet<Form> screens = new HashSet<Form>();
			// A Windows Forms timer ticks through the UI thread's message loop. That loop keeps
			// running while a modal dialog is open, so ticks arrive even while action is blocked
			// inside ShowDialog.
			using (Timer closer = new Timer { Interval = 50 })
			{
				closer.Tick += delegate
				{
					// OpenForms is copied first, because closing a form removes it from that
					// collection while the loop is still walking it.
					foreach (Form f in new ArrayList(Application.OpenForms))
						if (f.Modal || f is FenvaVoSharedLicManager.PopupEvalScreen)
						{
							if (f is FenvaVoSharedLicManager.PopupEvalScreen)
								screens.Add(f);
							f.DialogResult = DialogResult.OK;
						}
				};
				closer.Start();
				// The timer is disposed as soon as action returns, so it cannot close dialogs
				// raised by later tests.
				action();
			}
			return screens.Count;
		}

		/// <summary>
		/// Paints the manager's bar background over a 120x40 bitmap and samples the centre pixel
		/// (60,20). A new bitmap starts with every pixel at ARGB 0, so alpha 255 there shows the
		/// manager covered the area.
		/// </summary>
		static Color Fill(VisualManager manager)
		{
			using (Bitmap bmp = new Bitmap(120, 40))
			using (Graphics g = Graphics.FromImage(bmp))
			using (Control control = new Control())
			{
				manager.OnFillBarBackground(new ControlVisualDef(g, new Rectangle(0, 0, 120, 40), control));
				return bmp.GetPixel(60, 20);
			}
		}

		/// <summary>
		/// Joins the bar fill colour with the tooltip background and border colours, as ARGB
		/// integers separated by slashes. Two managers give the same string only when all three
		/// colours match.
		/// </summary>
		static string Signature(VisualManager manager)
		{
			ToolTipColorsDef tip = new ToolTipColorsDef();
			manager.GetToolTipColors(tip);
			return Fill(manager).ToArgb() + "/" + tip.BackColor.ToArgb() + "/" + tip.BorderColor.ToArgb();
		}

		// --- Themes -------------------------------------------------------------------------

		// One style per family: the current manager is of the family's class, paints an opaque
		// background, and its fill or colours differ from the Office 2003 manager's.
		[Theory]
		[InlineData(VisualStyle.Office2003, typeof(VisualManager2003))]
		[InlineData(VisualStyle.OfficeXP, typeof(VisualManagerXP))]
		[InlineData(VisualStyle.VisualStudio2005, typeof(VisualManagerVS2005))]
		[InlineData(VisualStyle.VisualStudio2008, typeof(VisualManagerVS2008))]
		[InlineData(VisualStyle.Office2007_Luna, typeof(VisualManager2007))]
		[InlineData(VisualStyle.Office2010_Blue, typeof(VisualManager2010))]
		[InlineData(VisualStyle.Carbon, typeof(VisualManagerCarbon))]
		[InlineData(VisualStyle.VisualStudio2013_Dark, typeof(VisualManagerVS2013))]
		[InlineData(VisualStyle.Office2013_White, typeof(VisualManager2013))]
		[InlineData(VisualStyle.Office2016_Colorful, typeof(VisualManager2016))]
		public void EachStyleFamilyGivesItsManagerThatPaints(VisualStyle style, Type managerType)
		{
			// Taken from a temporary manager before the look is switched, so every row is compared
			// against the same reference. The Office 2003 row itself skips the comparison.
			string office2003 = Signature(VisualManager.CreateTemporary(VisualStyle.Office2003));
			using (new Look(style))
			{
				VisualManager manager = VisualManager.GetInstance();

				Assert.Equal(managerType, manager.GetType());
				// A second GetInstance call must return the same object, so the current manager is
				// kept rather than created per call.
				Assert.Same(manager, VisualManager.GetInstance());
				// Alpha 255 means the fill is opaque over the transparent bitmap.
				Assert.Equal(255, Fill(manager).A);
				if (style != VisualStyle.Office2003)
					Assert.NotEqual(office2003, Signature(manager));
			}
		}

		// The Visual Studio 2013 Dark manager draws its button glyphs white on its dark face.
		[Fact]
		public void VisualStudio2013DarkDrawsItsGlyphsWhite()
		{
			// The cast succeeds only if CreateTemporary returns the Visual Studio 2013 manager
			// class for this style.
			VisualManagerVS2013 dark = (VisualManagerVS2013)VisualManager.CreateTemporary(VisualStyle.VisualStudio2013_Dark);
			Assert.Equal(IMAGE_STATE.ImageWhite, dark.ImageStateButton);
			Assert.Equal(IMAGE_STATE.ImageWhite, dark.ImageStateHighlgihtedButton);
		}

		// Its selected and hovered ribbon tab texts read on its dark selected tab face.
		[Fact]
		public void VisualStudio2013DarkRibbonTabTextsReadOnItsTabs()
		{
			VisualManagerVS2013 dark = (VisualManagerVS2013)VisualManager.CreateTemporary(VisualStyle.VisualStudio2013_Dark);
			using (Bitmap bmp = new Bitmap(60, 24))
			using (Graphics g = Graphics.FromImage(bmp))
			using (Control control = new Control())
			{
				// OnDrawRibbonCategoryTab paints the tab face and returns the text colour. Both
				// calls paint the same bitmap, so the face sampled afterwards is the one left by
				// the second, hovered call.
				Color selected = dark.OnDrawRibbonCategoryTab(new DrawRibbonCategoryTabDef(g, new Rectangle(0, 0, 60, 24), control) { Active = true });
				Color hovered = dark.OnDrawRibbonCategoryTab(new DrawRibbonCategoryTabDef(g, new Rectangle(0, 0, 60, 24), control) { Highlighted = true });
				float face = bmp.GetPixel(30, 12).GetBrightness();
				// GetBrightness is HSL lightness in 0..1. Text at 0.9 over a face at 0.2 passes;
				// text at 0.5 over 0.2 fails. The message names the colour that failed.
				Assert.True(selected.GetBrightness() - face > 0.4, selected.ToString());
				Assert.True(hovered.GetBrightness() - face > 0.4, hovered.ToString());
			}
		}

		// Each Visual Studio 2013, Office 2013 and Office 2016 look has the brushes it paints its
		// accent areas with (here the backstage commands area, as the status bar).
		[Fact]
		public void VisualStudio2013AndOffice2013And2016LooksFillTheirAccentAreas()
		{
			// Walks the enum by value from VisualStudio2013_Blue to Office2016_White. Every style
			// declared between the two, in declaration order, is therefore tested.
			for (VisualStyle style = VisualStyle.VisualStudio2013_Blue; style <= VisualStyle.Office2016_White; style++)
				using (Bitmap bmp = new Bitmap(40, 40))
				using (Graphics g = Graphics.FromImage(bmp))
				using (Control control = new Control())
				{
					VisualManager.CreateTemporary(style).OnFillBackstageViewCommandsArea(new VisualizationDefBase(g, new Rectangle(0, 0, 40, 40), control));
					// The centre pixel (20,20) must be opaque; the message names the style that
					// failed.
					Assert.True(bmp.GetPixel(20, 20).A == 255, style.ToString());
				}
		}

		// The style assemblies give each Office 2007 and 2010 colour scheme and Carbon its own bars.
		[Fact]
		public void StyleAssemblyVariantsFillDifferently()
		{
			VisualStyle[] styles =
			{
				VisualStyle.Office2007_Luna, VisualStyle.Office2007_Obsidian, VisualStyle.Office2007_Aqua,
				VisualStyle.Office2007_Silver, VisualStyle.Office2010_Blue, VisualStyle.Office2010_Black,
				VisualStyle.Office2010_Silver, VisualStyle.Carbon
			};
			HashSet<int> fills = new HashSet<int>();
			foreach (VisualStyle style in styles)
				Assert.True(fills.Add(Fill(VisualManager.CreateTemporary(style)).ToArgb()), style.ToString());
		}

		// Every style value, the ones that the base manager paints among them (Custom, ShadesOfBlue, ...),
		// fills a bar with an opaque background.
		[Fact]
		public void EveryStyleValuePaintsThroughItsTemporaryManager()
		{
			// Enum.GetValues yields every declared value, Default included.
			foreach (VisualStyle style in Enum.GetValues(typeof(VisualStyle)))
				Assert.True(Fill(VisualManager.CreateTemporary(style)).A == 255, style.ToString());
		}

		// CreateTemporary keeps one manager per style apart from the current one.
		[Fact]
		public void TemporaryManagerIsCachedPerStyleAndLeavesTheCurrentOne()
		{
			using (new Look(VisualStyle.Office2003))
			{
				VisualManager current = VisualManager.GetInstance();
				// Requesting a different style from the current one exercises the cache separately
				// from the current manager.
				VisualManager temporary = VisualManager.CreateTemporary(VisualStyle.VisualStudio2013_Light);

				Assert.Same(temporary, VisualManager.CreateTemporary(VisualStyle.VisualStudio2013_Light));
				// Creating the temporary manager must neither replace the current instance nor
				// change CurrentVisualStyle.
				Assert.Same(current, VisualManager.GetInstance());
				Assert.Equal(VisualStyle.Office2003, VisualManager.CurrentVisualStyle);
			}
		}

		// --- Localized strings -------------------------------------------------------------

		[Fact]
		public void LocalizedStringsComeFromTheTablesAndFallBack()
		{
			// For a German culture the test expects the English texts, so these lookups end in the
			// default table. A null culture gives the same text.
			CultureInfo german = new CultureInfo("de-DE");

			Assert.Equal("Close All", LocalizeManager.GetResourceString("ID_CTRLBARS_MDI_CLOSEALL_BTN", german));
			Assert.Equal("Customize Ribbon", LocalizeManager.GetResourceFormString("ID_RIBBONCUSTOMIZEFRM_FRM_TITLE", german));
			Assert.Equal("Close All", LocalizeManager.GetResourceString("ID_CTRLBARS_MDI_CLOSEALL_BTN", null));
			// An unknown name gives null from either table, not an exception or the name itself.
			Assert.Null(LocalizeManager.GetResourceString("ID_NO_SUCH_STRING", german));
			Assert.Null(LocalizeManager.GetResourceFormString("ID_NO_SUCH_STRING", german));
		}

		/// <summary>
		/// Answers one name and gives null for every other, whatever the culture, so host answers
		/// can be told from built-in ones.
		/// </summary>
		class HostResources : ResourceManager
		{
			public override string GetString(string name, CultureInfo culture)
			{
				return name == "ID_CTRLBARS_MDI_CLOSEALL_BTN" ? "Alle schliessen" : null;
			}
		}

		// A host-supplied manager answers both tables, with no fallback for a name it lacks.
		[Fact]
		public void HostResourceManagerTakesPriority()
		{
			try
			{
				// ResourceManager is static, so it is reset to null in finally. The assertion
				// after the block then checks that the built-in text is served again.
				LocalizeManager.ResourceManager = new HostResources();
				Assert.Equal("Alle schliessen", LocalizeManager.GetResourceString("ID_CTRLBARS_MDI_CLOSEALL_BTN", null));
				Assert.Equal("Alle schliessen", LocalizeManager.GetResourceFormString("ID_CTRLBARS_MDI_CLOSEALL_BTN", null));
				// Null even though the built-in table has "Close" for this name: once a host
				// manager is set, a name it lacks does not fall back.
				Assert.Null(LocalizeManager.GetResourceString("ID_CTRLBARS_MDI_CLOSE_BTN", null));
			}
			finally
			{
				LocalizeManager.ResourceManager = null;
			}
			Assert.Equal("Close", LocalizeManager.GetResourceString("ID_CTRLBARS_MDI_CLOSE_BTN", null));
		}

		// --- The trial licence -------------------------------------------------------------

		// Without an installation the trial check refuses a licensed control; the evaluation
		// screen shows at most once per process.
		[Fact]
		public void LicenceWithoutInstallationRefusesAndNagsOnce()
		{
			// Serializes with any other code that locks TestLicense.Sync while the grant is
			// revoked here.
			lock (TestLicense.Sync)
			{
				bool granted = TestLicense.Granted;
				// Reads the private static flag by reflection before the test, so the expected
				// count can depend on whether this process already showed the screen.
				FieldInfo nag = typeof(DORVANEXLicenseProvider).GetField("nShowNagScreen", BindingFlags.Static | BindingFlags.NonPublic);
				bool shownBefore = (bool)nag.GetValue(null);
				int shown;
				// The grant is restored in finally only if it was present before, leaving the
				// shared state as found.
				TestLicense.Revoke();
				try
				{
					shown = ClosingDialogs(delegate
					{
						// Assert.Throws matches the exact type, so the refusal must be a plain
						// Exception. Two constructions check that the screen does not show twice.
						Assert.Throws<Exception>(() => new LicensedProbe());
						Assert.Throws<Exception>(() => new LicensedProbe());
					});
				}
				finally
				{
					if (granted)
						TestLicense.Grant();
				}
				// For example, when this is the first licence check in the process the flag starts
				// false and exactly one screen is expected; otherwise none.
				Assert.Equal(shownBefore ? 0 : 1, shown);
				// After the run the flag is set, whichever case applied.
				Assert.True((bool)nag.GetValue(null));
			}
		}

		[Fact]
		public void EvalProviderRefusesWithoutInstallationInBothModes()
		{
			DORVANEXEvalLicenseProvider provider = new DORVANEXEvalLicenseProvider();
			Exception runtime = null, design = null;
			int shown = ClosingDialogs(delegate
			{
				// Record.Exception captures rather than asserts, so both modes run inside one
				// ClosingDialogs call and the messages are checked after the timer is gone.
				runtime = Record.Exception(() => provider.GetLicense(new Context(LicenseUsageMode.Runtime), typeof(Control), null, true));
				design = Record.Exception(() => provider.GetLicense(new Context(LicenseUsageMode.Designtime), typeof(Control), null, true));
			});

			// Each usage mode refuses with its own message. A count of 0 shows this provider
			// raised no evaluation screen.
			Assert.Equal("Intsall Is Corrupted.", runtime.Message);
			Assert.Equal("You have no design license for this library!", design.Message);
			Assert.Equal(0, shown);
			// A null context ends in NullReferenceException rather than a licence refusal.
			Assert.Throws<NullReferenceException>(() => provider.GetLicense(null, typeof(Control), null, true));
		}

		[Fact]
		public void DemoProviderRefusesAfterItsBetaPeriod()
		{
			DORVANEXDemoLicenseProvider provider = new DORVANEXDemoLicenseProvider();
			Exception e = Record.Exception(() => provider.GetLicense(new Context(LicenseUsageMode.Runtime), typeof(Control), null, true));

			// Only the start of the message is fixed; more text may follow it.
			Assert.StartsWith("The Beta 1.0 testing period is expired.", e.Message);
			Assert.Throws<NullReferenceException>(() => provider.GetLicense(null, typeof(Control), null, true));
		}

		[Fact]
		public void DevProviderGrantsADesignTimeLicenceEvenWithoutContext()
		{
			// Even with a null context and allowExceptions false, this provider returns a
			// design-time licence.
			Assert.IsType<DesignTimeLicense>(new DORVANEXDevLicenseProvider().GetLicense(null, typeof(Control), null, false));
		}

		class KeyCheck : DORVANEXLicenseProvider
		{
			/// <summary>
			/// Exposes ValidateKey to the test through a subclass of the provider.
			/// </summary>
			public bool Check(string src, string validated, bool checkLen) => ValidateKey(src, validated, checkLen);
		}

		// Each character of the source XOR 0x0f must give the character of the other string.
		[Fact]
		public void ValidateKeyComparesXoredCharacters()
		{
			KeyCheck check = new KeyCheck();
			string src = "abc";
			// Worked out: 'a' (0x61) ^ 0x0f is 0x6e 'n', 'b' gives 'm' and 'c' gives 'l', so xored
			// is "nml".
			string xored = new string(new[] { (char)('a' ^ 0x0f), (char)('b' ^ 0x0f), (char)('c' ^ 0x0f) });

			Assert.True(check.Check(src, xored, true));
			// Comparing the plain text fails because "abc" is not "nml".
			Assert.False(check.Check(src, "abc", true));
			// With checkLen the two strings must have the same length, so "nm" fails. Without it
			// (next line) only the characters present are compared, and "nm" passes.
			Assert.False(check.Check(src, xored.Substring(0, 2), true));
			Assert.True(check.Check(src, xored.Substring(0, 2), false));
			// With checkLen false an empty second string has nothing to compare and passes.
			Assert.True(check.Check(src, "", false));
			// An empty source is refused with checkLen true even though both lengths are zero.
			Assert.False(check.Check("", "", true));
		}

		// --- Shared services ---------------------------------------------------------------

		[Fact]
		public void StateSerializerRestoresAControl()
		{
			Control source = new Control { Text = "Pane", Bounds = new Rectangle(3, 4, 50, 60), Visible = false };
			CommonStateSerializer saved = new CommonStateSerializer();
			saved.UpdateCommonState(source);
			SerializationInfo info = new SerializationInfo(typeof(Control), new FormatterConverter());
			// Write and Read use the same SerializationInfo, so the state round-trips without a
			// formatter or stream.
			saved.Write(info, new StreamingContext());

			CommonStateSerializer read = new CommonStateSerializer();
			read.Read(info, new StreamingContext());
			Control target = new Control();
			read.ApplyRestoredInfo(target);

			Assert.Equal("Pane", target.Text);
			Assert.Equal(new Rectangle(3, 4, 50, 60), target.Bounds);
			Assert.False(read.IsVisible());
			// A plain control that is not a form restores as Normal.
			Assert.Equal(FormWindowState.Normal, read.GetWindowState());
		}

		class OwnForm : Form { }

		[Fact]
		public void StateSerializerSkipsTheTextOfAPlainFormOnlyAndVisibilityOnRequest()
		{
			CommonStateSerializer state = new CommonStateSerializer();
			state.UpdateCommonState(new Control { Text = "Saved", Bounds = new Rectangle(0, 0, 30, 30) });

			using (Form plain = new Form { Text = "Plain" })
			using (OwnForm own = new OwnForm { Text = "Own" })
			{
				// With the second argument true, an object whose exact type is Form keeps its own
				// text, while a Form subclass takes the saved text.
				state.ApplyRestoredInfo(plain, true);
				state.ApplyRestoredInfo(own, true);
				Assert.Equal("Plain", plain.Text);
				Assert.Equal("Saved", own.Text);
			}

			Control shown = new Control();
			shown.Visible = true;
			CommonStateSerializer hidden = new CommonStateSerializer();
			hidden.UpdateCommonState(new Control { Visible = false });
			// The saved state is hidden, yet the control stays visible: with true passed,
			// visibility is not applied.
			hidden.ApplyRestoredInfo(shown, true);
			Assert.True(shown.Visible);
		}

		[Fact]
		public void StateSerializerReadsOldDataWithoutWindowStateOrMdiFlag()
		{
			// Only the older set of seven entries, with no window state or MDI flag. Read must
			// fill in defaults for the names that are not there.
			SerializationInfo info = new SerializationInfo(typeof(Control), new FormatterConverter());
			info.AddValue("Visible", true);
			info.AddValue("Text", "Old");
			info.AddValue("Left", 1);
			info.AddValue("Top", 2);
			info.AddValue("Width", 3);
			info.AddValue("Height", 4);
			info.AddValue("Cursor", "");

			CommonStateSerializer state = new CommonStateSerializer();
			state.Read(info, new StreamingContext());

			Assert.Equal(FormWindowState.Normal, state.GetWindowState());
			Assert.False(state.IsMdiChild());
			// An empty cursor string restores as no cursor.
			Assert.Null(state.GetCursor());
			Assert.Equal(new Rectangle(1, 2, 3, 4), state.GetBounds());
		}

		/// <summary>
		/// Builds equal cells in the given colours along the longer side, with cell size = side /
		/// count. Strip(12, 4, red, lime, blue) is horizontal with 4-pixel cells: x 0-3 red, 4-7
		/// lime, 8-11 blue. A square bitmap is laid out horizontally.
		/// </summary>
		static Bitmap Strip(int width, int height, params Color[] cells)
		{
			bool vertical = width < height;
			int cell = vertical ? height / cells.Length : width / cells.Length;
			Bitmap bmp = new Bitmap(width, height);
			for (int x = 0; x < width; x++)
				for (int y = 0; y < height; y++)
					bmp.SetPixel(x, y, cells[(vertical ? y : x) / cell]);
			return bmp;
		}

		[Fact]
		public void ImageListExCutsTheStripByIndexAndOrientation()
		{
			using (ImageListEx row = new ImageListEx { ImageSize = new Size(4, 4) })
			using (Bitmap target = new Bitmap(4, 4))
			using (Graphics g = Graphics.FromImage(target))
			{
				// The image is set at size 4x4 and then the size changes to 4x3. The list re-cuts
				// the strip: 12 / 4 gives 3 images in a row.
				row.Image = Strip(12, 4, Color.Red, Color.Lime, Color.Blue);
				row.ImageSize = new Size(4, 3);

				Assert.False(row.Vertical);
				Assert.Equal(3, row.Count);
				row.ImageSize = new Size(4, 4);
				// Index 1 is the lime cell at x 4-7, so the target's centre is lime.
				row.Draw(g, 1, new Rectangle(0, 0, 4, 4));
				Assert.Equal(Color.Lime.ToArgb(), target.GetPixel(2, 2).ToArgb());
			}

			using (ImageListEx column = new ImageListEx())
			{
				// 5x20 is taller than wide, so the strip is vertical: 20 / 5 gives 4 images.
				column.Image = Strip(5, 20, Color.Red, Color.Lime, Color.Blue, Color.White);
				column.ImageSize = new Size(5, 5);

				Assert.True(column.Vertical);
				Assert.Equal(4, column.Count);
			}
		}

		// A strip set after the image size is still cut by its orientation; an image higher than
		// the bottom-aligned target shows its lower part; the background keeps its colour when
		// the colours are adapted.
		[Fact]
		public void ImageListExCutsALaterStripAlignsToTheBottomAndKeepsTheBackground()
		{
			using (ImageListEx column = new ImageListEx { ImageSize = new Size(5, 5) })
			{
				column.Image = Strip(5, 20, Color.Red, Color.Lime, Color.Blue, Color.White);
				Assert.True(column.Vertical);
				Assert.Equal(4, column.Count);
			}

			using (ImageListEx list = new ImageListEx { ImageSize = new Size(4, 8) })
			using (Bitmap target = new Bitmap(4, 2))
			using (Graphics g = Graphics.FromImage(target))
			{
				g.Clear(Color.White);
				// Strip(4, 8) is vertical, with red rows 0-3 and blue rows 4-7. Bottom-aligned
				// into a 2-pixel-high target, rows 6-7 land on target rows 0-1, so (1,1) is blue.
				list.Image = Strip(4, 8, Color.Red, Color.Blue);
				list.Draw(g, new Rectangle(0, 0, 4, 2), 0, ImageAlignHorz.Left, ImageAlignVert.Bottom, Rectangle.Empty, 255);
				Assert.Equal(Color.Blue.ToArgb(), target.GetPixel(1, 1).ToArgb());
			}

			using (ImageListEx list = new ImageListEx { ImageSize = new Size(4, 4) })
			{
				// The whole strip is white, so any replacement of white would show at (1,1).
				list.Image = Strip(8, 4, Color.White, Color.White);
				using (Bitmap adapted = list.CreateAdaptedImage(Color.White, Color.Red, Color.White))
					Assert.Equal(Color.White.ToArgb(), adapted.GetPixel(1, 1).ToArgb());
			}
		}

		// A shade given a new colour draws its glyphs in that colour.
		[Fact]
		public void InternalImagesShadeTakesItsNewColour()
		{
			using (Bitmap target = new Bitmap(9, 9))
			using (Graphics g = Graphics.FromImage(target))
			{
				try
				{
					// SetColor changes a process-wide shade, so finally puts gray back to
					// 128,128,128. All 81 pixels are scanned because the glyph's exact pixels are
					// not fixed here.
					InternalImages.SetColor(IMAGE_STATE.ImageGray, Color.Red);
					InternalImages.Draw(g, IMAGES_IDS.ImageMdiClose, Point.Empty, IMAGE_STATE.ImageGray, true);
				}
				finally
				{
					InternalImages.SetColor(IMAGE_STATE.ImageGray, Color.FromArgb(128, 128, 128));
				}
				bool red = false;
				for (int x = 0; x < 9; x++)
					for (int y = 0; y < 9; y++)
						red |= target.GetPixel(x, y).ToArgb() == Color.Red.ToArgb();
				Assert.True(red);
			}
		}

		// A unique collection stores an element once.
		[Fact]
		public void UniqueCollectionStoresAnElementOnce()
		{
			CollectionWithEvents items = new CollectionWithEvents();
			object one = new object();
			items.Add(one);
			items.Add(new object());
			// Adding an element already held throws ArgumentException. So does setting slot 1 to
			// the element in slot 0; the count stays 2 and slot 1 keeps its element.
			Assert.Throws<ArgumentException>(() => items.Add(one));
			Assert.Throws<ArgumentException>(() => items[1] = one);
			Assert.Equal(2, items.Count);
			Assert.NotSame(one, items[1]);
		}

		// An emptied list lets go of the GDI bitmap it deleted, so neither a later image nor
		// Dispose deletes that handle again, when it may already belong to another object.
		[Fact]
		public void ImageListExEmptiedKeepsNoDeletedBitmap()
		{
			using (ImageListEx list = new ImageListEx { Image = Strip(4, 4, Color.Red) })
			{
				// Setting an image gives the list a GDI bitmap handle; setting null must clear it
				// to zero.
				Assert.NotEqual(IntPtr.Zero, list.HBitmap);
				list.Image = null;
				Assert.Equal(IntPtr.Zero, list.HBitmap);
			}
		}

		[Fact]
		public void ImageListExTransparentColourIsNotDrawn()
		{
			using (ImageListEx list = new ImageListEx { ImageSize = new Size(4, 4) })
			using (Bitmap target = new Bitmap(4, 4))
			using (Graphics g = Graphics.FromImage(target))
			{
				g.Clear(Color.White);
				// Magenta is cell 0 of the strip, so drawing index 0 over white must leave white.
				list.TransparentColor = Color.Magenta;
				list.Image = Strip(8, 4, Color.Magenta, Color.Blue);
				list.Draw(g, 0, new Rectangle(0, 0, 4, 4));

				Assert.Equal(Color.White.ToArgb(), target.GetPixel(1, 1).ToArgb());
			}
		}

		[Fact]
		public void DrawManagerColourRulesAndGradientDirection()
		{
			// Worked out: each channel is scaled by the value / 100 and clamped at 255, so
			// 100,200,250 at 120 gives 120,240,300→255. At 33 it gives 33,66,82.5→82, the fraction
			// dropped.
			Assert.Equal(Color.FromArgb(120, 240, 255), DrawManager.PixelAlpha(Color.FromArgb(100, 200, 250), 120));
			Assert.Equal(Color.FromArgb(33, 66, 82), DrawManager.PixelAlpha(Color.FromArgb(100, 200, 250), 33));

			using (Bitmap bmp = new Bitmap(100, 100))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				DrawManager dm = new DrawManager(g);
				// Not horizontal: start on the left, finish on the right.
				dm.FillGradient(new Rectangle(0, 0, 100, 100), Color.Black, Color.White, false);
				Assert.True(bmp.GetPixel(2, 50).R < 30 && bmp.GetPixel(97, 50).R > 225);
				// Horizontal bars: finish at the top, start at the bottom.
				dm.FillGradient(new Rectangle(0, 0, 100, 100), Color.Black, Color.White, true);
				Assert.True(bmp.GetPixel(50, 2).R > 225 && bmp.GetPixel(50, 97).R < 30);
				// The flat bands take the colour of the gradient end they join: finish on top.
				dm.FillGradient(new Rectangle(0, 0, 100, 100), Color.Black, Color.White, true, 20, 20);
				Assert.True(bmp.GetPixel(50, 5).R > 225 && bmp.GetPixel(50, 95).R < 30);
				// Bands that fill the rect between them leave no gradient to draw.
				dm.FillGradient(new Rectangle(0, 0, 100, 100), Color.Black, Color.White, false, 60, 40);
				// Bands of 60 and 40 on a 100-wide rect: the black start band covers x 0-59 and
				// the white end band covers x 60-99, so x 55 and x 65 fall on either side.
				Assert.True(bmp.GetPixel(55, 50).R < 30 && bmp.GetPixel(65, 50).R > 225);
				// A ring of no width draws nothing and does not throw.
				Assert.True(dm.DrawGradientRing(new Rectangle(0, 0, 20, 20), Color.Red, Color.Blue, Color.Empty, 0, 0, Color.Empty));
			}
		}

		[Fact]
		public void DrawImageRotatedTurnsBothWays()
		{
			// Strip(10, 10, red, blue) is laid horizontally: red at x 0-4, blue at x 5-9.
			using (Bitmap src = Strip(10, 10, Color.Red, Color.Blue))
			using (Bitmap bmp = new Bitmap(10, 10))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				DrawManager dm = new DrawManager(g);
				// Counter-clockwise, the source's right (blue) half comes to the top.
				dm.DrawImageRotated(new Rectangle(0, 0, 10, 10), src, false);
				Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(5, 1).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(5, 8).ToArgb());
				// Turned clockwise, the blue half goes to the bottom, so the top is red.
				dm.DrawImageRotated(new Rectangle(0, 0, 10, 10), src, true);
				Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(5, 1).ToArgb());
			}
		}

		/// <summary>
		/// Parses text and returns its root element, for the XML readers below.
		/// </summary>
		static XmlElement Xml(string text)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(text);
			return doc.DocumentElement;
		}

		[Fact]
		public void GlobalUtilsParsesStyleValues()
		{
			// Spaces after the commas are accepted.
			Assert.Equal(Color.FromArgb(255, 0, 128), GlobalUtils.StringToColor("255, 0, 128"));
			Assert.Equal(new Size(7, 9), GlobalUtils.StringToSize("7,9"));
			Assert.Equal(new Rectangle(1, 2, 3, 4), GlobalUtils.StringToRect("1,2,3,4"));
			Assert.Equal(new Padding(1, 2, 3, 4), GlobalUtils.StringToPadding("1,2,3,4"));

			// The wrong number of parts throws ApplicationException with the localized colour
			// message; three parts for a size also throw.
			ApplicationException e = Assert.Throws<ApplicationException>(() => GlobalUtils.StringToColor("1,2"));
			Assert.Equal(LocalizeManager.GetResourceString("ID_SHARED_XML_EXCEPTION_COLOR", CultureInfo.CurrentCulture), e.Message);
			Assert.Throws<ApplicationException>(() => GlobalUtils.StringToSize("1,2,3"));

			// ReadColorValue gives the default for a missing or unparsable element. ReadBoolValue
			// gives true for "TRUE" but false for "true", and the default for a missing element.
			XmlElement node = Xml("<N><C>1,2,3</C><Bad>x</Bad><B>TRUE</B><L>true</L></N>");
			Assert.Equal(Color.FromArgb(1, 2, 3), GlobalUtils.ReadColorValue(node, "C", Color.Red));
			Assert.Equal(Color.Red, GlobalUtils.ReadColorValue(node, "Missing", Color.Red));
			Assert.Equal(Color.Red, GlobalUtils.ReadColorValue(node, "Bad", Color.Red));
			Assert.True(GlobalUtils.ReadBoolValue(node, "B", false));
			Assert.False(GlobalUtils.ReadBoolValue(node, "L", true));
			Assert.True(GlobalUtils.ReadBoolValue(node, "Missing", true));
		}

		[Fact]
		public void RendererParamsTakeTheLaterOfRectAndSize()
		{
			// In A the SIZE element follows RECT, and in B it comes first; whichever of the two is
			// read later sets RectImage.
			XmlElement node = Xml("<N><A><RECT>5,6,7,8</RECT><SIZE>10,12</SIZE><CORNERS>1,2,3,4</CORNERS></A><B><SIZE>10,12</SIZE><RECT>5,6,7,8</RECT></B></N>");

			ControlRendererParams a = GlobalUtils.ConstructControlRendererParams(node, "A", null, "Res", "Obj");
			ControlRendererParams b = GlobalUtils.ConstructControlRendererParams(node, "B", null, "Res", "Obj");

			// SIZE alone gives an image rectangle at the origin, 0,0,10,12.
			Assert.Equal(new Rectangle(0, 0, 10, 12), a.RectImage);
			Assert.Equal(new Padding(1, 2, 3, 4), a.Corners);
			Assert.Equal(new Rectangle(5, 6, 7, 8), b.RectImage);
			Assert.Equal("Obj", a.ResourceObjectName);
			// A missing child or a null parent node gives null rather than empty parameters.
			Assert.Null(GlobalUtils.ConstructControlRendererParams(node, "Missing", null, "Res", "Obj"));
			Assert.Null(GlobalUtils.ConstructControlRendererParams(null, "A", null, "Res", "Obj"));
		}

		/// <summary>
		/// Fills the renderer's mirror flag, parameters and image list directly, so a
		/// ControlRenderer can be built from a bitmap made in the test.
		/// </summary>
		class MirroredRenderer : ControlRenderer
		{
			public MirroredRenderer(Bitmap image, ControlRendererParams p)
			{
				m_mirror = true;
				m_params = p;
				m_images.Image = image;
				m_images.ImageSize = p.RectImage.Size;
			}
		}

		[Fact]
		public void MirroredFrameTakesTopAndBottomEdgesFromTheSameColumns()
		{
			// Left corner 2 wide, right corner 4 wide: mirrored, the right corner comes from the
			// red columns 0-3, so both edges take the lime columns 4-7 between the corners.
			ControlRendererParams p = new ControlRendererParams { RectImage = new Rectangle(0, 0, 10, 10) };
			p.Corners = p.Sides = new Padding(2, 2, 4, 2);
			using (MirroredRenderer renderer = new MirroredRenderer(Strip(10, 10, Color.Red, Color.Red, Color.Lime, Color.Lime, Color.Blue), p))
			using (Bitmap bmp = new Bitmap(10, 20))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				// Frame index 0 is drawn into a 10x20 target, taller than the 10x10 image, so the
				// top and bottom edges are drawn separately.
				renderer.DrawFrame(g, new Rectangle(0, 0, 10, 20), 0, 255);
				Assert.Equal(Color.Lime.ToArgb(), bmp.GetPixel(2, 0).ToArgb());
				Assert.Equal(Color.Lime.ToArgb(), bmp.GetPixel(2, 19).ToArgb());
			}
		}

		class OwnControl : Control { }

		[Fact]
		public void InstanceOfTypeMatchesShortNamesUpTheHierarchy()
		{
			OwnControl control = new OwnControl();

			// With false, a base class short name matches; with true, the base name "Control" does
			// not match an OwnControl.
			Assert.True(GlobalUtils.IsInstanceOfType(control, "Control", false));
			Assert.False(GlobalUtils.IsInstanceOfType(control, "Control", true));
			Assert.True(GlobalUtils.IsInstanceOfType(control, "OwnControl"));
			// A null object matches no name.
			Assert.False(GlobalUtils.IsInstanceOfType(null, "Control", false));
		}

		[Fact]
		public void GlobalSettingsNotifyOnlyRealChanges()
		{
			GlobalNotifier notifier = GlobalNotifier.GetInstance();
			CornersType before = GlobalSettings.WindowCornersType;
			// Picks the value that differs from the current one, so the first set is a real change
			// whatever the starting value.
			CornersType other = before == CornersType.Rounded ? CornersType.DoNotRound : CornersType.Rounded;
			int corners = 0;
			EventHandler onCorners = delegate { corners++; };
			notifier.WindowCornersTypeChanged += onCorners;
			try
			{
				GlobalSettings.SetWindowCornersType(other);
				// Setting the same value again raises nothing, so the count stays at 1.
				GlobalSettings.SetWindowCornersType(other);
				Assert.Equal(1, corners);
				Assert.Equal(other, GlobalSettings.WindowCornersType);
			}
			finally
			{
				notifier.WindowCornersTypeChanged -= onCorners;
				// Unhooks first, so restoring the original value does not count as a change here.
				GlobalSettings.SetWindowCornersType(before);
			}
		}

		[Fact]
		public void LocaleChangeIsSentOnlyWithLocaleXml()
		{
			GlobalNotifier notifier = GlobalNotifier.GetInstance();
			string before = GlobalNotifier.LocaleXML;
			List<string> received = new List<string>();
			LocaleChangedEventHandler onLocale = delegate(object sender, LocaleChangedEventArgs e) { received.Add(e.LocaleXML); };
			notifier.LocaleChanged += onLocale;
			try
			{
				// An empty locale XML raises no event; only "<root />" reaches the handler.
				GlobalNotifier.LocaleXML = "";
				notifier.FireLocaleChanged();
				GlobalNotifier.LocaleXML = "<root />";
				notifier.FireLocaleChanged();
				Assert.Equal(new[] { "<root />" }, received);
			}
			finally
			{
				notifier.LocaleChanged -= onLocale;
				GlobalNotifier.LocaleXML = before;
			}
		}

		// A new default manager is ready (colours loaded) when the change is announced.
		[Fact]
		public void NewDefaultManagerIsAnnouncedWithItsColours()
		{
			GlobalNotifier notifier = GlobalNotifier.GetInstance();
			VisualManager announced = null;
			Color face = Color.Empty;
			EventHandler onChange = delegate
			{
				// Reads the manager inside the handler, so the test sees what GetInstance returns
				// at the moment of the announcement.
				announced = VisualManager.GetInstance();
				face = announced.VisualData.ClrBarFace;
			};
			notifier.VisualManagerChanged += onChange;
			try
			{
				VisualManager manager = new VisualManagerVS2013(VisualStudio2013Style.Dark);
				VisualManager.SetDefaultManager(manager);

				Assert.Same(manager, announced);
				// The dark bar face must already be loaded when the event fires.
				Assert.Equal(Color.FromArgb(45, 45, 48), face);
			}
			finally
			{
				notifier.VisualManagerChanged -= onChange;
				// Resets to the default style through the style overload, leaving no test-made
				// manager as current.
				VisualManager.SetDefaultManager(VisualStyle.Default);
			}
		}
	}
}
