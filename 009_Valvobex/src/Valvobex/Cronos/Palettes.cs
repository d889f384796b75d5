/*
 * Builds eight named colour palettes once, when the class is first used, and hands them out either
 * by property or by string identifier. Each palette comes from two static Color tables: a main
 * ramp whose entries come from PaletteColorConversion.FromYCrCb, and a seven-entry table of
 * special colours that SetSpecialColors copies onto Palette properties by position. The static
 * constructor fills each cached Palette, copies its ramp into a new List<Color>, and registers it
 * in a SortedList under its identifier. The properties return a new Palette built from a cached
 * one, while PaletteFromId returns the cached object itself, or the grey palette for an unknown
 * identifier.
 */
using System.Drawing;
namespace Valvobex.Cronos
{
	/// <summary>
	/// Declares only static members. Any instance of the class carries no state of its own. All
	/// palette data lives in static fields that the static constructor fills before any member can
	/// be used.
	/// </summary>
	public sealed class Palettes
	{
		/// <summary>
		/// Exposes the palette registered under the identifier "Gray", spelled differently from the
		/// property name. Reading this or any other static member first runs the static
		/// constructor, so _grey is populated before the getter body executes.
		/// </summary>
		public static Palette Grey
		{
			get 
			{
				// Hands the cached _grey to Palette's constructor rather than returning it. The
				// caller receives a new object reference on every read, and the instance stored in
				// _palettes is never handed out through this property.
				return new Palette (_grey);
			}
		}

		/// <summary>
		/// Exposes the palette registered under the identifier "Rainbow", not "Rain". For example,
		/// PaletteFromId("Rain") finds no such key and returns the grey palette instead of this
		/// one.
		/// </summary>
		public static Palette Rain
		{
			get 
			{
				// Builds from _rain, one of only two cached palettes, with _grey, that the static
				// constructor gives a PaletteVersion. Like the other getters, each read constructs
				// a fresh Palette from the cached instance.
				return new Palette (_rain);
			}
		}
		
		/// <summary>
		/// Exposes the palette registered as "Iron". This is one of five properties whose name
		/// matches its lookup key exactly; the others are Arctic, Lava, Cool and Warm. Grey, Rain
		/// and RainHC differ from their keys.
		/// </summary>
		public static Palette Iron
		{
			get 
			{
				// The palette built here differs from Rain's only in the last two special colours:
				// isotherm 2 comes from FromYCrCb(100, 110, 240), and the default measurement
				// colour comes from Color.FromArgb(0, 255, 255). Its ramp is a separate 224-entry
				// table.
				return new Palette (_iron);
			}
		}
		
		/// <summary>
		/// Exposes the palette registered as "Arctic". Its special-colour table shares almost none
		/// of its entries with the rain-style tables used by Rain, Cool and Warm.
		/// </summary>
		public static Palette Arctic
		{
			get 
			{
				// In the palette built here, overflow (special index 1) and the default
				// measurement colour (special index 6) both come from FromYCrCb(53, 191, 107), so
				// the two properties hold the same colour.
				return new Palette (_arctic);
			}
		}
		
		/// <summary>
		/// Exposes the palette registered as "Lava". Its ramp begins and ends at the same two
		/// triples as the grey ramp: (16, 128, 128) and (235, 128, 128).
		/// </summary>
		public static Palette Lava
		{
			get 
			{
				// In the palette built here, the underflow colour equals the first ramp entry and
				// the overflow colour equals the last one. Both come from the same triples, (16,
				// 128, 128) and (235, 128, 128).
				return new Palette (_lava);
			}
		}
		
		/// <summary>
		/// Exposes the palette registered as "Rainbow HC", with a space and upper-case letters. A
		/// lookup through PaletteFromId must use that exact string; "RainHC" or "rainbow hc" fall
		/// back to grey.
		/// </summary>
		public static Palette RainHC
		{
			get 
			{
				// Builds from _rainHC, whose ramp is its own 224-entry table and not a reordering
				// of the Rain ramp. Its special table matches Rain's except at index 2 and index
				// 6.
				return new Palette (_rainHC);
			}
		}
		
		/// <summary>
		/// Exposes the palette registered as "Cool". It has the same seven special colours as Rain
		/// and Warm, but a shorter ramp of 113 entries.
		/// </summary>
		public static Palette Cool
		{
			get 
			{
				// Each read constructs a new Palette from _cool, so a caller that changes the
				// returned object does not change the one that PaletteFromId("Cool") returns.
				return new Palette (_cool);
			}
		}
		
		/// <summary>
		/// Exposes the palette registered as "Warm". Its ramp has 123 entries, and its first twelve
		/// are identical to the last twelve entries of the Cool ramp.
		/// </summary>
		public static Palette Warm
		{
			get 
			{
				// Constructs from _warm, the last palette the static constructor registers.
				// Registration order has no effect on lookups, because the SortedList keeps its
				// keys sorted.
				return new Palette (_warm);
			}
		}
		
		/// <summary>
		/// Special colours for the iron palette. SetSpecialColors reads them by position:
		/// underflow, overflow, below span, above span, isotherm 1, isotherm 2, default
		/// measurement. Entries 0 to 4 match the first five entries of the rain, cool and warm
		/// tables. Entry 5 reuses entry 0's last two numbers with 100 as the first. Entry 6 skips
		/// FromYCrCb and passes red, green and blue straight to Color.FromArgb, which sets alpha to
		/// 255. Exactly seven entries are needed: fewer makes SetSpecialColors index past the end,
		/// and more are ignored.
		/// </summary>
		static Color[] _ironPalettesFFFSpecialColors = new Color[]
		{
			PaletteColorConversion.FromYCrCb(41, 110, 240),
			PaletteColorConversion.FromYCrCb(67, 216, 98),
			PaletteColorConversion.FromYCrCb(50, 128, 128),
			PaletteColorConversion.FromYCrCb(170, 128, 128),
			PaletteColorConversion.FromYCrCb(100, 128, 128),
			PaletteColorConversion.FromYCrCb(100, 110, 240),
			Color.FromArgb(0, 255, 255)
		};

		/// <summary>
		/// Main ramp for the iron palette, 224 entries. The first argument rises from 16 to 235 and
		/// never decreases. It repeats once at 44, 99, 154 and 209, which is how 220 distinct
		/// values fill 224 slots. The class has an explicit static constructor, so every static
		/// field initializer, including this array, runs before the constructor body. The array is
		/// therefore filled when the constructor copies it into a list. The palette's colour count
		/// is this array's length, so adding or removing entries changes it directly.
		/// </summary>
		static Color[] _ironPalettesFFF = new Color[]
		{
			PaletteColorConversion.FromYCrCb(16, 101, 140),
			PaletteColorConversion.FromYCrCb(17, 103, 142),
			PaletteColorConversion.FromYCrCb(18, 105, 145),
			PaletteColorConversion.FromYCrCb(19, 106, 147),
			PaletteColorConversion.FromYCrCb(20, 108, 149),
			PaletteColorConversion.FromYCrCb(21, 110, 152),
			PaletteColorConversion.FromYCrCb(22, 112, 154),
			PaletteColorConversion.FromYCrCb(23, 114, 156),
			PaletteColorConversion.FromYCrCb(24, 116, 158),
			PaletteColorConversion.FromYCrCb(25, 118, 160),
			PaletteColorConversion.FromYCrCb(26, 120, 162),
			PaletteColorConversion.FromYCrCb(27, 121, 164),
			PaletteColorConversion.FromYCrCb(28, 123, 165),
			PaletteColorConversion.FromYCrCb(29, 125, 167),
			PaletteColorConversion.FromYCrCb(30, 127, 169),
			PaletteColorConversion.FromYCrCb(31, 128, 170),
			PaletteColorConversion.FromYCrCb(32, 130, 172),
			PaletteColorConversion.FromYCrCb(33, 132, 173),
			PaletteColorConversion.FromYCrCb(34, 133, 174),
			PaletteColorConversion.FromYCrCb(35, 135, 175),
			PaletteColorConversion.FromYCrCb(36, 136, 177),
			PaletteColorConversion.FromYCrCb(37, 138, 178),
			PaletteColorConversion.FromYCrCb(38, 140, 179),
			PaletteColorConversion.FromYCrCb(39, 141, 180),
			PaletteColorConversion.FromYCrCb(40, 143, 181),
			PaletteColorConversion.FromYCrCb(41, 144, 181),
			PaletteColorConversion.FromYCrCb(42, 145, 182),
			PaletteColorConversion.FromYCrCb(43, 147, 183),
			PaletteColorConversion.FromYCrCb(44, 148, 183),
			PaletteColorConversion.FromYCrCb(44, 150, 184),
			PaletteColorConversion.FromYCrCb(45, 151, 185),
			PaletteColorConversion.FromYCrCb(46, 152, 185),
			PaletteColorConversion.FromYCrCb(47, 154, 185),
			PaletteColorConversion.FromYCrCb(48, 155, 186),
			PaletteColorConversion.FromYCrCb(49, 156, 186),
			PaletteColorConversion.FromYCrCb(50, 157, 186),
			PaletteColorConversion.FromYCrCb(51, 159, 186),
			PaletteColorConversion.FromYCrCb(52, 160, 186),
			PaletteColorConversion.FromYCrCb(53, 161, 186),
			PaletteColorConversion.FromYCrCb(54, 162, 186),
			PaletteColorConversion.FromYCrCb(55, 163, 186),
			PaletteColorConversion.FromYCrCb(56, 165, 186),
			PaletteColorConversion.FromYCrCb(57, 166, 186),
			PaletteColorConversion.FromYCrCb(58, 167, 186),
			PaletteColorConversion.FromYCrCb(59, 168, 186),
			PaletteColorConversion.FromYCrCb(60, 169, 185),
			PaletteColorConversion.FromYCrCb(61, 170, 185),
			PaletteColorConversion.FromYCrCb(62, 171, 185),
			PaletteColorConversion.FromYCrCb(63, 172, 184),
			PaletteColorConversion.FromYCrCb(64, 173, 184),
			PaletteColorConversion.FromYCrCb(65, 174, 183),
			PaletteColorConversion.FromYCrCb(66, 175, 182),
			PaletteColorConversion.FromYCrCb(67, 176, 182),
			PaletteColorConversion.FromYCrCb(68, 177, 181),
			PaletteColorConversion.FromYCrCb(69, 177, 180),
			PaletteColorConversion.FromYCrCb(70, 178, 180),
			PaletteColorConversion.FromYCrCb(71, 179, 179),
			PaletteColorConversion.FromYCrCb(72, 180, 178),
			PaletteColorConversion.FromYCrCb(73, 181, 177),
			PaletteColorConversion.FromYCrCb(74, 182, 176),
			PaletteColorConversion.FromYCrCb(75, 182, 175),
			PaletteColorConversion.FromYCrCb(76, 183, 174),
			PaletteColorConversion.FromYCrCb(77, 184, 173),
			PaletteColorConversion.FromYCrCb(78, 184, 172),
			PaletteColorConversion.FromYCrCb(79, 185, 171),
			PaletteColorConversion.FromYCrCb(80, 186, 170),
			PaletteColorConversion.FromYCrCb(81, 186, 169),
			PaletteColorConversion.FromYCrCb(82, 187, 168),
			PaletteColorConversion.FromYCrCb(83, 188, 166),
			PaletteColorConversion.FromYCrCb(84, 188, 165),
			PaletteColorConversion.FromYCrCb(85, 189, 164),
			PaletteColorConversion.FromYCrCb(86, 189, 163),
			PaletteColorConversion.FromYCrCb(87, 190, 161),
			PaletteColorConversion.FromYCrCb(88, 190, 160),
			PaletteColorConversion.FromYCrCb(89, 191, 159),
			PaletteColorConversion.FromYCrCb(90, 191, 157),
			PaletteColorConversion.FromYCrCb(91, 192, 156),
			PaletteColorConversion.FromYCrCb(92, 192, 154),
			PaletteColorConversion.FromYCrCb(93, 193, 153),
			PaletteColorConversion.FromYCrCb(94, 193, 151),
			PaletteColorConversion.FromYCrCb(95, 194, 150),
			PaletteColorConversion.FromYCrCb(96, 194, 148),
			PaletteColorConversion.FromYCrCb(97, 194, 147),
			PaletteColorConversion.FromYCrCb(98, 195, 145),
			PaletteColorConversion.FromYCrCb(99, 195, 144),
			PaletteColorConversion.FromYCrCb(99, 195, 142),
			PaletteColorConversion.FromYCrCb(100, 196, 140),
			PaletteColorConversion.FromYCrCb(101, 196, 139),
			PaletteColorConversion.FromYCrCb(102, 196, 137),
			PaletteColorConversion.FromYCrCb(103, 197, 135),
			PaletteColorConversion.FromYCrCb(104, 197, 134),
			PaletteColorConversion.FromYCrCb(105, 197, 132),
			PaletteColorConversion.FromYCrCb(106, 197, 130),
			PaletteColorConversion.FromYCrCb(107, 197, 129),
			PaletteColorConversion.FromYCrCb(108, 198, 127),
			PaletteColorConversion.FromYCrCb(109, 198, 125),
			PaletteColorConversion.FromYCrCb(110, 198, 123),
			PaletteColorConversion.FromYCrCb(111, 198, 122),
			PaletteColorConversion.FromYCrCb(112, 198, 120),
			PaletteColorConversion.FromYCrCb(113, 198, 118),
			PaletteColorConversion.FromYCrCb(114, 198, 117),
			PaletteColorConversion.FromYCrCb(115, 198, 115),
			PaletteColorConversion.FromYCrCb(116, 198, 113),
			PaletteColorConversion.FromYCrCb(117, 198, 111),
			PaletteColorConversion.FromYCrCb(118, 198, 109),
			PaletteColorConversion.FromYCrCb(119, 198, 108),
			PaletteColorConversion.FromYCrCb(120, 198, 106),
			PaletteColorConversion.FromYCrCb(121, 198, 104),
			PaletteColorConversion.FromYCrCb(122, 198, 102),
			PaletteColorConversion.FromYCrCb(123, 198, 101),
			PaletteColorConversion.FromYCrCb(124, 198, 99),
			PaletteColorConversion.FromYCrCb(125, 198, 97),
			PaletteColorConversion.FromYCrCb(126, 198, 96),
			PaletteColorConversion.FromYCrCb(127, 198, 94),
			PaletteColorConversion.FromYCrCb(128, 198, 92),
			PaletteColorConversion.FromYCrCb(129, 198, 90),
			PaletteColorConversion.FromYCrCb(130, 198, 89),
			PaletteColorConversion.FromYCrCb(131, 197, 87),
			PaletteColorConversion.FromYCrCb(132, 197, 85),
			PaletteColorConversion.FromYCrCb(133, 197, 84),
			PaletteColorConversion.FromYCrCb(134, 197, 82),
			PaletteColorConversion.FromYCrCb(135, 197, 80),
			PaletteColorConversion.FromYCrCb(136, 196, 79),
			PaletteColorConversion.FromYCrCb(137, 196, 77),
			PaletteColorConversion.FromYCrCb(138, 196, 75),
			PaletteColorConversion.FromYCrCb(139, 196, 74),
			PaletteColorConversion.FromYCrCb(140, 195, 72),
			PaletteColorConversion.FromYCrCb(141, 195, 71),
			PaletteColorConversion.FromYCrCb(142, 195, 69),
			PaletteColorConversion.FromYCrCb(143, 194, 68),
			PaletteColorConversion.FromYCrCb(144, 194, 66),
			PaletteColorConversion.FromYCrCb(145, 194, 65),
			PaletteColorConversion.FromYCrCb(146, 193, 63),
			PaletteColorConversion.FromYCrCb(147, 193, 62),
			PaletteColorConversion.FromYCrCb(148, 193, 60),
			PaletteColorConversion.FromYCrCb(149, 192, 59),
			PaletteColorConversion.FromYCrCb(150, 192, 58),
			PaletteColorConversion.FromYCrCb(151, 191, 56),
			PaletteColorConversion.FromYCrCb(152, 191, 55),
			PaletteColorConversion.FromYCrCb(153, 191, 54),
			PaletteColorConversion.FromYCrCb(154, 190, 53),
			PaletteColorConversion.FromYCrCb(154, 190, 51),
			PaletteColorConversion.FromYCrCb(155, 189, 50),
			PaletteColorConversion.FromYCrCb(156, 189, 49),
			PaletteColorConversion.FromYCrCb(157, 188, 48),
			PaletteColorConversion.FromYCrCb(158, 188, 47),
			PaletteColorConversion.FromYCrCb(159, 187, 46),
			PaletteColorConversion.FromYCrCb(160, 187, 45),
			PaletteColorConversion.FromYCrCb(161, 186, 44),
			PaletteColorConversion.FromYCrCb(162, 186, 43),
			PaletteColorConversion.FromYCrCb(163, 185, 42),
			PaletteColorConversion.FromYCrCb(164, 184, 41),
			PaletteColorConversion.FromYCrCb(165, 184, 40),
			PaletteColorConversion.FromYCrCb(166, 183, 40),
			PaletteColorConversion.FromYCrCb(167, 183, 39),
			PaletteColorConversion.FromYCrCb(168, 182, 38),
			PaletteColorConversion.FromYCrCb(169, 181, 37),
			PaletteColorConversion.FromYCrCb(170, 181, 37),
			PaletteColorConversion.FromYCrCb(171, 180, 36),
			PaletteColorConversion.FromYCrCb(172, 179, 36),
			PaletteColorConversion.FromYCrCb(173, 179, 35),
			PaletteColorConversion.FromYCrCb(174, 178, 35),
			PaletteColorConversion.FromYCrCb(175, 177, 34),
			PaletteColorConversion.FromYCrCb(176, 177, 34),
			PaletteColorConversion.FromYCrCb(177, 176, 34),
			PaletteColorConversion.FromYCrCb(178, 175, 33),
			PaletteColorConversion.FromYCrCb(179, 175, 33),
			PaletteColorConversion.FromYCrCb(180, 174, 33),
			PaletteColorConversion.FromYCrCb(181, 173, 33),
			PaletteColorConversion.FromYCrCb(182, 172, 33),
			PaletteColorConversion.FromYCrCb(183, 172, 33),
			PaletteColorConversion.FromYCrCb(184, 171, 33),
			PaletteColorConversion.FromYCrCb(185, 170, 33),
			PaletteColorConversion.FromYCrCb(186, 169, 33),
			PaletteColorConversion.FromYCrCb(187, 168, 33),
			PaletteColorConversion.FromYCrCb(188, 168, 34),
			PaletteColorConversion.FromYCrCb(189, 167, 34),
			PaletteColorConversion.FromYCrCb(190, 166, 34),
			PaletteColorConversion.FromYCrCb(191, 165, 35),
			PaletteColorConversion.FromYCrCb(192, 164, 35),
			PaletteColorConversion.FromYCrCb(193, 163, 36),
			PaletteColorConversion.FromYCrCb(194, 163, 37),
			PaletteColorConversion.FromYCrCb(195, 162, 37),
			PaletteColorConversion.FromYCrCb(196, 161, 38),
			PaletteColorConversion.FromYCrCb(197, 160, 39),
			PaletteColorConversion.FromYCrCb(198, 159, 40),
			PaletteColorConversion.FromYCrCb(199, 158, 41),
			PaletteColorConversion.FromYCrCb(200, 157, 42),
			PaletteColorConversion.FromYCrCb(201, 156, 43),
			PaletteColorConversion.FromYCrCb(202, 155, 44),
			PaletteColorConversion.FromYCrCb(203, 155, 45),
			PaletteColorConversion.FromYCrCb(204, 154, 46),
			PaletteColorConversion.FromYCrCb(205, 153, 48),
			PaletteColorConversion.FromYCrCb(206, 152, 49),
			PaletteColorConversion.FromYCrCb(207, 151, 51),
			PaletteColorConversion.FromYCrCb(208, 150, 52),
			PaletteColorConversion.FromYCrCb(209, 149, 54),
			PaletteColorConversion.FromYCrCb(209, 148, 56),
			PaletteColorConversion.FromYCrCb(210, 147, 58),
			PaletteColorConversion.FromYCrCb(211, 146, 60),
			PaletteColorConversion.FromYCrCb(212, 145, 62),
			PaletteColorConversion.FromYCrCb(213, 144, 64),
			PaletteColorConversion.FromYCrCb(214, 143, 66),
			PaletteColorConversion.FromYCrCb(215, 142, 68),
			PaletteColorConversion.FromYCrCb(216, 141, 70),
			PaletteColorConversion.FromYCrCb(217, 140, 73),
			PaletteColorConversion.FromYCrCb(218, 139, 75),
			PaletteColorConversion.FromYCrCb(219, 138, 78),
			PaletteColorConversion.FromYCrCb(220, 137, 80),
			PaletteColorConversion.FromYCrCb(221, 136, 83),
			PaletteColorConversion.FromYCrCb(222, 135, 86),
			PaletteColorConversion.FromYCrCb(223, 134, 89),
			PaletteColorConversion.FromYCrCb(224, 133, 91),
			PaletteColorConversion.FromYCrCb(225, 131, 95),
			PaletteColorConversion.FromYCrCb(226, 130, 98),
			PaletteColorConversion.FromYCrCb(227, 129, 101),
			PaletteColorConversion.FromYCrCb(228, 128, 104),
			PaletteColorConversion.FromYCrCb(229, 127, 108),
			PaletteColorConversion.FromYCrCb(230, 126, 111),
			PaletteColorConversion.FromYCrCb(231, 125, 115),
			PaletteColorConversion.FromYCrCb(232, 124, 118),
			PaletteColorConversion.FromYCrCb(233, 123, 122),
			PaletteColorConversion.FromYCrCb(234, 122, 126),
			PaletteColorConversion.FromYCrCb(235, 121, 130),
		};

		/// <summary>
		/// Special colours for the rain palette, identical entry for entry to the cool and warm
		/// tables. Through SetSpecialColors, FromYCrCb(150, 32, 32) becomes isotherm 2, and
		/// Color.FromArgb(230, 230, 230), given directly as red, green and blue with full alpha,
		/// becomes the default measurement colour. Editing this table alone makes Rain diverge from
		/// Cool and Warm, since each palette reads only its own array.
		/// </summary>
		static Color[] _rainPalettesFFFSpecialColors = new Color[]
		{
			PaletteColorConversion.FromYCrCb(41, 110, 240),
			PaletteColorConversion.FromYCrCb(67, 216, 98),
			PaletteColorConversion.FromYCrCb(50, 128, 128),
			PaletteColorConversion.FromYCrCb(170, 128, 128),
			PaletteColorConversion.FromYCrCb(100, 128, 128),
			PaletteColorConversion.FromYCrCb(150, 32, 32),
			Color.FromArgb(230, 230, 230)
		};

		/// <summary>
		/// Main ramp for the rain palette, 224 entries. The first two entries are identical (24,
		/// 122, 159). The first argument rises to 183, levels off, falls back to 99, and then
		/// climbs again to 218. So unlike the iron and grey ramps, the first argument is not
		/// monotonic along the index. The static constructor copies this array into a new list, and
		/// later edits to that list do not reach this array.
		/// </summary>
		static Color[] _rainPaletteFFF = new Color[]
		{
			PaletteColorConversion.FromYCrCb(24, 122, 159),
			PaletteColorConversion.FromYCrCb(24, 122, 159),
			PaletteColorConversion.FromYCrCb(24, 122, 160),
			PaletteColorConversion.FromYCrCb(25, 122, 160),
			PaletteColorConversion.FromYCrCb(25, 122, 160),
			PaletteColorConversion.FromYCrCb(25, 122, 161),
			PaletteColorConversion.FromYCrCb(25, 121, 161),
			PaletteColorConversion.FromYCrCb(26, 121, 162),
			PaletteColorConversion.FromYCrCb(27, 120, 162),
			PaletteColorConversion.FromYCrCb(28, 119, 163),
			PaletteColorConversion.FromYCrCb(30, 118, 164),
			PaletteColorConversion.FromYCrCb(31, 117, 164),
			PaletteColorConversion.FromYCrCb(33, 115, 165),
			PaletteColorConversion.FromYCrCb(35, 114, 166),
			PaletteColorConversion.FromYCrCb(37, 112, 166),
			PaletteColorConversion.FromYCrCb(40, 111, 167),
			PaletteColorConversion.FromYCrCb(42, 109, 167),
			PaletteColorConversion.FromYCrCb(44, 108, 168),
			PaletteColorConversion.FromYCrCb(46, 106, 169),
			PaletteColorConversion.FromYCrCb(48, 105, 170),
			PaletteColorConversion.FromYCrCb(50, 104, 170),
			PaletteColorConversion.FromYCrCb(52, 102, 171),
			PaletteColorConversion.FromYCrCb(53, 101, 172),
			PaletteColorConversion.FromYCrCb(54, 100, 173),
			PaletteColorConversion.FromYCrCb(56, 99, 173),
			PaletteColorConversion.FromYCrCb(57, 98, 174),
			PaletteColorConversion.FromYCrCb(58, 97, 175),
			PaletteColorConversion.FromYCrCb(59, 97, 176),
			PaletteColorConversion.FromYCrCb(61, 96, 177),
			PaletteColorConversion.FromYCrCb(62, 95, 178),
			PaletteColorConversion.FromYCrCb(63, 94, 178),
			PaletteColorConversion.FromYCrCb(64, 93, 179),
			PaletteColorConversion.FromYCrCb(65, 92, 180),
			PaletteColorConversion.FromYCrCb(67, 91, 181),
			PaletteColorConversion.FromYCrCb(68, 90, 182),
			PaletteColorConversion.FromYCrCb(69, 89, 183),
			PaletteColorConversion.FromYCrCb(70, 88, 184),
			PaletteColorConversion.FromYCrCb(72, 87, 185),
			PaletteColorConversion.FromYCrCb(73, 86, 186),
			PaletteColorConversion.FromYCrCb(74, 85, 187),
			PaletteColorConversion.FromYCrCb(75, 84, 188),
			PaletteColorConversion.FromYCrCb(77, 84, 189),
			PaletteColorConversion.FromYCrCb(78, 83, 189),
			PaletteColorConversion.FromYCrCb(79, 82, 190),
			PaletteColorConversion.FromYCrCb(81, 81, 191),
			PaletteColorConversion.FromYCrCb(82, 80, 191),
			PaletteColorConversion.FromYCrCb(83, 79, 192),
			PaletteColorConversion.FromYCrCb(84, 78, 192),
			PaletteColorConversion.FromYCrCb(85, 78, 193),
			PaletteColorConversion.FromYCrCb(86, 77, 193),
			PaletteColorConversion.FromYCrCb(87, 76, 193),
			PaletteColorConversion.FromYCrCb(88, 75, 194),
			PaletteColorConversion.FromYCrCb(89, 75, 194),
			PaletteColorConversion.FromYCrCb(91, 74, 194),
			PaletteColorConversion.FromYCrCb(92, 73, 194),
			PaletteColorConversion.FromYCrCb(93, 72, 193),
			PaletteColorConversion.FromYCrCb(94, 71, 193),
			PaletteColorConversion.FromYCrCb(95, 71, 192),
			PaletteColorConversion.FromYCrCb(96, 70, 192),
			PaletteColorConversion.FromYCrCb(97, 69, 191),
			PaletteColorConversion.FromYCrCb(98, 69, 190),
			PaletteColorConversion.FromYCrCb(99, 68, 188),
			PaletteColorConversion.FromYCrCb(100, 68, 187),
			PaletteColorConversion.FromYCrCb(101, 67, 185),
			PaletteColorConversion.FromYCrCb(102, 67, 183),
			PaletteColorConversion.FromYCrCb(102, 67, 181),
			PaletteColorConversion.FromYCrCb(103, 67, 178),
			PaletteColorConversion.FromYCrCb(104, 67, 175),
			PaletteColorConversion.FromYCrCb(104, 66, 172),
			PaletteColorConversion.FromYCrCb(105, 67, 169),
			PaletteColorConversion.FromYCrCb(105, 67, 166),
			PaletteColorConversion.FromYCrCb(106, 67, 163),
			PaletteColorConversion.FromYCrCb(106, 67, 159),
			PaletteColorConversion.FromYCrCb(107, 68, 156),
			PaletteColorConversion.FromYCrCb(108, 69, 152),
			PaletteColorConversion.FromYCrCb(108, 69, 148),
			PaletteColorConversion.FromYCrCb(109, 70, 143),
			PaletteColorConversion.FromYCrCb(110, 72, 139),
			PaletteColorConversion.FromYCrCb(111, 73, 134),
			PaletteColorConversion.FromYCrCb(113, 75, 129),
			PaletteColorConversion.FromYCrCb(114, 77, 123),
			PaletteColorConversion.FromYCrCb(116, 79, 118),
			PaletteColorConversion.FromYCrCb(118, 82, 112),
			PaletteColorConversion.FromYCrCb(120, 84, 107),
			PaletteColorConversion.FromYCrCb(122, 87, 101),
			PaletteColorConversion.FromYCrCb(125, 89, 96),
			PaletteColorConversion.FromYCrCb(127, 92, 91),
			PaletteColorConversion.FromYCrCb(129, 94, 87),
			PaletteColorConversion.FromYCrCb(132, 97, 83),
			PaletteColorConversion.FromYCrCb(134, 99, 79),
			PaletteColorConversion.FromYCrCb(136, 101, 75),
			PaletteColorConversion.FromYCrCb(138, 103, 72),
			PaletteColorConversion.FromYCrCb(140, 105, 68),
			PaletteColorConversion.FromYCrCb(143, 107, 65),
			PaletteColorConversion.FromYCrCb(145, 109, 63),
			PaletteColorConversion.FromYCrCb(147, 111, 60),
			PaletteColorConversion.FromYCrCb(149, 113, 58),
			PaletteColorConversion.FromYCrCb(151, 115, 55),
			PaletteColorConversion.FromYCrCb(153, 117, 53),
			PaletteColorConversion.FromYCrCb(155, 119, 51),
			PaletteColorConversion.FromYCrCb(157, 121, 49),
			PaletteColorConversion.FromYCrCb(159, 123, 48),
			PaletteColorConversion.FromYCrCb(161, 124, 46),
			PaletteColorConversion.FromYCrCb(163, 126, 45),
			PaletteColorConversion.FromYCrCb(164, 128, 43),
			PaletteColorConversion.FromYCrCb(166, 129, 42),
			PaletteColorConversion.FromYCrCb(168, 131, 41),
			PaletteColorConversion.FromYCrCb(170, 133, 40),
			PaletteColorConversion.FromYCrCb(171, 134, 39),
			PaletteColorConversion.FromYCrCb(173, 136, 38),
			PaletteColorConversion.FromYCrCb(174, 138, 37),
			PaletteColorConversion.FromYCrCb(176, 139, 36),
			PaletteColorConversion.FromYCrCb(177, 141, 36),
			PaletteColorConversion.FromYCrCb(178, 142, 36),
			PaletteColorConversion.FromYCrCb(179, 144, 35),
			PaletteColorConversion.FromYCrCb(180, 145, 35),
			PaletteColorConversion.FromYCrCb(181, 146, 35),
			PaletteColorConversion.FromYCrCb(181, 147, 35),
			PaletteColorConversion.FromYCrCb(182, 148, 35),
			PaletteColorConversion.FromYCrCb(182, 149, 35),
			PaletteColorConversion.FromYCrCb(183, 150, 35),
			PaletteColorConversion.FromYCrCb(183, 151, 35),
			PaletteColorConversion.FromYCrCb(183, 152, 35),
			PaletteColorConversion.FromYCrCb(183, 153, 35),
			PaletteColorConversion.FromYCrCb(183, 154, 35),
			PaletteColorConversion.FromYCrCb(183, 155, 36),
			PaletteColorConversion.FromYCrCb(183, 156, 36),
			PaletteColorConversion.FromYCrCb(182, 157, 36),
			PaletteColorConversion.FromYCrCb(182, 158, 37),
			PaletteColorConversion.FromYCrCb(182, 159, 37),
			PaletteColorConversion.FromYCrCb(181, 160, 38),
			PaletteColorConversion.FromYCrCb(181, 161, 38),
			PaletteColorConversion.FromYCrCb(180, 162, 39),
			PaletteColorConversion.FromYCrCb(180, 163, 40),
			PaletteColorConversion.FromYCrCb(179, 164, 40),
			PaletteColorConversion.FromYCrCb(178, 166, 41),
			PaletteColorConversion.FromYCrCb(177, 167, 42),
			PaletteColorConversion.FromYCrCb(176, 168, 43),
			PaletteColorConversion.FromYCrCb(175, 169, 44),
			PaletteColorConversion.FromYCrCb(174, 171, 45),
			PaletteColorConversion.FromYCrCb(173, 172, 46),
			PaletteColorConversion.FromYCrCb(171, 173, 47),
			PaletteColorConversion.FromYCrCb(170, 174, 49),
			PaletteColorConversion.FromYCrCb(169, 176, 50),
			PaletteColorConversion.FromYCrCb(167, 177, 51),
			PaletteColorConversion.FromYCrCb(166, 178, 52),
			PaletteColorConversion.FromYCrCb(165, 179, 54),
			PaletteColorConversion.FromYCrCb(163, 180, 55),
			PaletteColorConversion.FromYCrCb(161, 182, 56),
			PaletteColorConversion.FromYCrCb(159, 183, 58),
			PaletteColorConversion.FromYCrCb(157, 185, 60),
			PaletteColorConversion.FromYCrCb(155, 187, 62),
			PaletteColorConversion.FromYCrCb(152, 188, 64),
			PaletteColorConversion.FromYCrCb(150, 190, 66),
			PaletteColorConversion.FromYCrCb(147, 192, 69),
			PaletteColorConversion.FromYCrCb(144, 195, 71),
			PaletteColorConversion.FromYCrCb(141, 197, 74),
			PaletteColorConversion.FromYCrCb(138, 199, 77),
			PaletteColorConversion.FromYCrCb(134, 201, 79),
			PaletteColorConversion.FromYCrCb(131, 204, 82),
			PaletteColorConversion.FromYCrCb(128, 206, 85),
			PaletteColorConversion.FromYCrCb(125, 208, 87),
			PaletteColorConversion.FromYCrCb(122, 210, 90),
			PaletteColorConversion.FromYCrCb(119, 212, 92),
			PaletteColorConversion.FromYCrCb(116, 214, 95),
			PaletteColorConversion.FromYCrCb(113, 215, 97),
			PaletteColorConversion.FromYCrCb(111, 217, 100),
			PaletteColorConversion.FromYCrCb(109, 219, 102),
			PaletteColorConversion.FromYCrCb(107, 220, 104),
			PaletteColorConversion.FromYCrCb(105, 221, 106),
			PaletteColorConversion.FromYCrCb(103, 222, 107),
			PaletteColorConversion.FromYCrCb(102, 223, 109),
			PaletteColorConversion.FromYCrCb(101, 223, 110),
			PaletteColorConversion.FromYCrCb(100, 224, 111),
			PaletteColorConversion.FromYCrCb(99, 224, 112),
			PaletteColorConversion.FromYCrCb(99, 224, 113),
			PaletteColorConversion.FromYCrCb(99, 224, 114),
			PaletteColorConversion.FromYCrCb(99, 223, 115),
			PaletteColorConversion.FromYCrCb(99, 223, 116),
			PaletteColorConversion.FromYCrCb(100, 222, 116),
			PaletteColorConversion.FromYCrCb(101, 221, 117),
			PaletteColorConversion.FromYCrCb(102, 220, 117),
			PaletteColorConversion.FromYCrCb(104, 219, 118),
			PaletteColorConversion.FromYCrCb(106, 218, 118),
			PaletteColorConversion.FromYCrCb(108, 216, 118),
			PaletteColorConversion.FromYCrCb(110, 214, 118),
			PaletteColorConversion.FromYCrCb(113, 212, 117),
			PaletteColorConversion.FromYCrCb(115, 211, 117),
			PaletteColorConversion.FromYCrCb(118, 209, 116),
			PaletteColorConversion.FromYCrCb(121, 206, 116),
			PaletteColorConversion.FromYCrCb(125, 204, 115),
			PaletteColorConversion.FromYCrCb(128, 202, 114),
			PaletteColorConversion.FromYCrCb(131, 200, 113),
			PaletteColorConversion.FromYCrCb(134, 198, 113),
			PaletteColorConversion.FromYCrCb(137, 196, 112),
			PaletteColorConversion.FromYCrCb(140, 194, 112),
			PaletteColorConversion.FromYCrCb(143, 193, 111),
			PaletteColorConversion.FromYCrCb(146, 191, 110),
			PaletteColorConversion.FromYCrCb(149, 189, 110),
			PaletteColorConversion.FromYCrCb(152, 187, 110),
			PaletteColorConversion.FromYCrCb(155, 185, 109),
			PaletteColorConversion.FromYCrCb(158, 183, 109),
			PaletteColorConversion.FromYCrCb(161, 181, 109),
			PaletteColorConversion.FromYCrCb(164, 179, 108),
			PaletteColorConversion.FromYCrCb(167, 177, 108),
			PaletteColorConversion.FromYCrCb(170, 175, 108),
			PaletteColorConversion.FromYCrCb(174, 173, 107),
			PaletteColorConversion.FromYCrCb(177, 170, 107),
			PaletteColorConversion.FromYCrCb(180, 168, 107),
			PaletteColorConversion.FromYCrCb(184, 166, 107),
			PaletteColorConversion.FromYCrCb(187, 163, 107),
			PaletteColorConversion.FromYCrCb(190, 161, 107),
			PaletteColorConversion.FromYCrCb(194, 158, 108),
			PaletteColorConversion.FromYCrCb(197, 156, 108),
			PaletteColorConversion.FromYCrCb(200, 154, 108),
			PaletteColorConversion.FromYCrCb(202, 152, 109),
			PaletteColorConversion.FromYCrCb(205, 150, 109),
			PaletteColorConversion.FromYCrCb(207, 148, 110),
			PaletteColorConversion.FromYCrCb(209, 147, 110),
			PaletteColorConversion.FromYCrCb(212, 145, 111),
			PaletteColorConversion.FromYCrCb(213, 144, 112),
			PaletteColorConversion.FromYCrCb(215, 143, 112),
			PaletteColorConversion.FromYCrCb(217, 142, 112),
			PaletteColorConversion.FromYCrCb(218, 141, 113),
		};

		/// <summary>
		/// Special colours for the grey palette. Entries 0 and 1 are the same as in the iron and
		/// rain tables. Entries 2 and 3 use 128 for their last two numbers, like every grey ramp
		/// entry, with first values 100 and 145. Entries 5 and 6 are the same call, so
		/// SpecialColorIsotherm2 and SpecialColorDefaultMeasurement receive equal colours. Isotherm
		/// 1 comes from FromYCrCb(100, 32, 32).
		/// </summary>
		static Color[] _greyPalettesFFFSpecialColors = new Color[]
		{
			PaletteColorConversion.FromYCrCb(41, 110, 240),
			PaletteColorConversion.FromYCrCb(67, 216, 98),
			PaletteColorConversion.FromYCrCb(100, 128, 128),
			PaletteColorConversion.FromYCrCb(145, 128, 128),
			PaletteColorConversion.FromYCrCb(100, 32, 32),
			PaletteColorConversion.FromYCrCb(100, 216, 98),
			PaletteColorConversion.FromYCrCb(100, 216, 98)
		};

		/// <summary>
		/// Main ramp for the grey palette, 224 entries. The second and third arguments are 128
		/// throughout, and the first rises from 16 to 235 with the same four repeats as the iron
		/// ramp (44, 99, 154, 209). For example, index 0 is (16, 128, 128), indices 28 and 29 are
		/// both (44, 128, 128), and index 223 is (235, 128, 128). This is the ramp of the palette
		/// that PaletteFromId falls back to.
		/// </summary>
		static Color[] _greyPaletteFFF = new Color[]
		{
			PaletteColorConversion.FromYCrCb(16, 128, 128),
			PaletteColorConversion.FromYCrCb(17, 128, 128),
			PaletteColorConversion.FromYCrCb(18, 128, 128),
			PaletteColorConversion.FromYCrCb(19, 128, 128),
			PaletteColorConversion.FromYCrCb(20, 128, 128),
			PaletteColorConversion.FromYCrCb(21, 128, 128),
			PaletteColorConversion.FromYCrCb(22, 128, 128),
			PaletteColorConversion.FromYCrCb(23, 128, 128),
			PaletteColorConversion.FromYCrCb(24, 128, 128),
			PaletteColorConversion.FromYCrCb(25, 128, 128),
			PaletteColorConversion.FromYCrCb(26, 128, 128),
			PaletteColorConversion.FromYCrCb(27, 128, 128),
			PaletteColorConversion.FromYCrCb(28, 128, 128),
			PaletteColorConversion.FromYCrCb(29, 128, 128),
			PaletteColorConversion.FromYCrCb(30, 128, 128),
			PaletteColorConversion.FromYCrCb(31, 128, 128),
			PaletteColorConversion.FromYCrCb(32, 128, 128),
			PaletteColorConversion.FromYCrCb(33, 128, 128),
			PaletteColorConversion.FromYCrCb(34, 128, 128),
			PaletteColorConversion.FromYCrCb(35, 128, 128),
			PaletteColorConversion.FromYCrCb(36, 128, 128),
			PaletteColorConversion.FromYCrCb(37, 128, 128),
			PaletteColorConversion.FromYCrCb(38, 128, 128),
			PaletteColorConversion.FromYCrCb(39, 128, 128),
			PaletteColorConversion.FromYCrCb(40, 128, 128),
			PaletteColorConversion.FromYCrCb(41, 128, 128),
			PaletteColorConversion.FromYCrCb(42, 128, 128),
			PaletteColorConversion.FromYCrCb(43, 128, 128),
			PaletteColorConversion.FromYCrCb(44, 128, 128),
			PaletteColorConversion.FromYCrCb(44, 128, 128),
			PaletteColorConversion.FromYCrCb(45, 128, 128),
			PaletteColorConversion.FromYCrCb(46, 128, 128),
			PaletteColorConversion.FromYCrCb(47, 128, 128),
			PaletteColorConversion.FromYCrCb(48, 128, 128),
			PaletteColorConversion.FromYCrCb(49, 128, 128),
			PaletteColorConversion.FromYCrCb(50, 128, 128),
			PaletteColorConversion.FromYCrCb(51, 128, 128),
			PaletteColorConversion.FromYCrCb(52, 128, 128),
			PaletteColorConversion.FromYCrCb(53, 128, 128),
			PaletteColorConversion.FromYCrCb(54, 128, 128),
			PaletteColorConversion.FromYCrCb(55, 128, 128),
			PaletteColorConversion.FromYCrCb(56, 128, 128),
			PaletteColorConversion.FromYCrCb(57, 128, 128),
			PaletteColorConversion.FromYCrCb(58, 128, 128),
			PaletteColorConversion.FromYCrCb(59, 128, 128),
			PaletteColorConversion.FromYCrCb(60, 128, 128),
			PaletteColorConversion.FromYCrCb(61, 128, 128),
			PaletteColorConversion.FromYCrCb(62, 128, 128),
			PaletteColorConversion.FromYCrCb(63, 128, 128),
			PaletteColorConversion.FromYCrCb(64, 128, 128),
			PaletteColorConversion.FromYCrCb(65, 128, 128),
			PaletteColorConversion.FromYCrCb(66, 128, 128),
			PaletteColorConversion.FromYCrCb(67, 128, 128),
			PaletteColorConversion.FromYCrCb(68, 128, 128),
			PaletteColorConversion.FromYCrCb(69, 128, 128),
			PaletteColorConversion.FromYCrCb(70, 128, 128),
			PaletteColorConversion.FromYCrCb(71, 128, 128),
			PaletteColorConversion.FromYCrCb(72, 128, 128),
			PaletteColorConversion.FromYCrCb(73, 128, 128),
			PaletteColorConversion.FromYCrCb(74, 128, 128),
			PaletteColorConversion.FromYCrCb(75, 128, 128),
			PaletteColorConversion.FromYCrCb(76, 128, 128),
			PaletteColorConversion.FromYCrCb(77, 128, 128),
			PaletteColorConversion.FromYCrCb(78, 128, 128),
			PaletteColorConversion.FromYCrCb(79, 128, 128),
			PaletteColorConversion.FromYCrCb(80, 128, 128),
			PaletteColorConversion.FromYCrCb(81, 128, 128),
			PaletteColorConversion.FromYCrCb(82, 128, 128),
			PaletteColorConversion.FromYCrCb(83, 128, 128),
			PaletteColorConversion.FromYCrCb(84, 128, 128),
			PaletteColorConversion.FromYCrCb(85, 128, 128),
			PaletteColorConversion.FromYCrCb(86, 128, 128),
			PaletteColorConversion.FromYCrCb(87, 128, 128),
			PaletteColorConversion.FromYCrCb(88, 128, 128),
			PaletteColorConversion.FromYCrCb(89, 128, 128),
			PaletteColorConversion.FromYCrCb(90, 128, 128),
			PaletteColorConversion.FromYCrCb(91, 128, 128),
			PaletteColorConversion.FromYCrCb(92, 128, 128),
			PaletteColorConversion.FromYCrCb(93, 128, 128),
			PaletteColorConversion.FromYCrCb(94, 128, 128),
			PaletteColorConversion.FromYCrCb(95, 128, 128),
			PaletteColorConversion.FromYCrCb(96, 128, 128),
			PaletteColorConversion.FromYCrCb(97, 128, 128),
			PaletteColorConversion.FromYCrCb(98, 128, 128),
			PaletteColorConversion.FromYCrCb(99, 128, 128),
			PaletteColorConversion.FromYCrCb(99, 128, 128),
			PaletteColorConversion.FromYCrCb(100, 128, 128),
			PaletteColorConversion.FromYCrCb(101, 128, 128),
			PaletteColorConversion.FromYCrCb(102, 128, 128),
			PaletteColorConversion.FromYCrCb(103, 128, 128),
			PaletteColorConversion.FromYCrCb(104, 128, 128),
			PaletteColorConversion.FromYCrCb(105, 128, 128),
			PaletteColorConversion.FromYCrCb(106, 128, 128),
			PaletteColorConversion.FromYCrCb(107, 128, 128),
			PaletteColorConversion.FromYCrCb(108, 128, 128),
			PaletteColorConversion.FromYCrCb(109, 128, 128),
			PaletteColorConversion.FromYCrCb(110, 128, 128),
			PaletteColorConversion.FromYCrCb(111, 128, 128),
			PaletteColorConversion.FromYCrCb(112, 128, 128),
			PaletteColorConversion.FromYCrCb(113, 128, 128),
			PaletteColorConversion.FromYCrCb(114, 128, 128),
			PaletteColorConversion.FromYCrCb(115, 128, 128),
			PaletteColorConversion.FromYCrCb(116, 128, 128),
			PaletteColorConversion.FromYCrCb(117, 128, 128),
			PaletteColorConversion.FromYCrCb(118, 128, 128),
			PaletteColorConversion.FromYCrCb(119, 128, 128),
			PaletteColorConversion.FromYCrCb(120, 128, 128),
			PaletteColorConversion.FromYCrCb(121, 128, 128),
			PaletteColorConversion.FromYCrCb(122, 128, 128),
			PaletteColorConversion.FromYCrCb(123, 128, 128),
			PaletteColorConversion.FromYCrCb(124, 128, 128),
			PaletteColorConversion.FromYCrCb(125, 128, 128),
			PaletteColorConversion.FromYCrCb(126, 128, 128),
			PaletteColorConversion.FromYCrCb(127, 128, 128),
			PaletteColorConversion.FromYCrCb(128, 128, 128),
			PaletteColorConversion.FromYCrCb(129, 128, 128),
			PaletteColorConversion.FromYCrCb(130, 128, 128),
			PaletteColorConversion.FromYCrCb(131, 128, 128),
			PaletteColorConversion.FromYCrCb(132, 128, 128),
			PaletteColorConversion.FromYCrCb(133, 128, 128),
			PaletteColorConversion.FromYCrCb(134, 128, 128),
			PaletteColorConversion.FromYCrCb(135, 128, 128),
			PaletteColorConversion.FromYCrCb(136, 128, 128),
			PaletteColorConversion.FromYCrCb(137, 128, 128),
			PaletteColorConversion.FromYCrCb(138, 128, 128),
			PaletteColorConversion.FromYCrCb(139, 128, 128),
			PaletteColorConversion.FromYCrCb(140, 128, 128),
			PaletteColorConversion.FromYCrCb(141, 128, 128),
			PaletteColorConversion.FromYCrCb(142, 128, 128),
			PaletteColorConversion.FromYCrCb(143, 128, 128),
			PaletteColorConversion.FromYCrCb(144, 128, 128),
			PaletteColorConversion.FromYCrCb(145, 128, 128),
			PaletteColorConversion.FromYCrCb(146, 128, 128),
			PaletteColorConversion.FromYCrCb(147, 128, 128),
			PaletteColorConversion.FromYCrCb(148, 128, 128),
			PaletteColorConversion.FromYCrCb(149, 128, 128),
			PaletteColorConversion.FromYCrCb(150, 128, 128),
			PaletteColorConversion.FromYCrCb(151, 128, 128),
			PaletteColorConversion.FromYCrCb(152, 128, 128),
			PaletteColorConversion.FromYCrCb(153, 128, 128),
			PaletteColorConversion.FromYCrCb(154, 128, 128),
			PaletteColorConversion.FromYCrCb(154, 128, 128),
			PaletteColorConversion.FromYCrCb(155, 128, 128),
			PaletteColorConversion.FromYCrCb(156, 128, 128),
			PaletteColorConversion.FromYCrCb(157, 128, 128),
			PaletteColorConversion.FromYCrCb(158, 128, 128),
			PaletteColorConversion.FromYCrCb(159, 128, 128),
			PaletteColorConversion.FromYCrCb(160, 128, 128),
			PaletteColorConversion.FromYCrCb(161, 128, 128),
			PaletteColorConversion.FromYCrCb(162, 128, 128),
			PaletteColorConversion.FromYCrCb(163, 128, 128),
			PaletteColorConversion.FromYCrCb(164, 128, 128),
			PaletteColorConversion.FromYCrCb(165, 128, 128),
			PaletteColorConversion.FromYCrCb(166, 128, 128),
			PaletteColorConversion.FromYCrCb(167, 128, 128),
			PaletteColorConversion.FromYCrCb(168, 128, 128),
			PaletteColorConversion.FromYCrCb(169, 128, 128),
			PaletteColorConversion.FromYCrCb(170, 128, 128),
			PaletteColorConversion.FromYCrCb(171, 128, 128),
			PaletteColorConversion.FromYCrCb(172, 128, 128),
			PaletteColorConversion.FromYCrCb(173, 128, 128),
			PaletteColorConversion.FromYCrCb(174, 128, 128),
			PaletteColorConversion.FromYCrCb(175, 128, 128),
			PaletteColorConversion.FromYCrCb(176, 128, 128),
			PaletteColorConversion.FromYCrCb(177, 128, 128),
			PaletteColorConversion.FromYCrCb(178, 128, 128),
			PaletteColorConversion.FromYCrCb(179, 128, 128),
			PaletteColorConversion.FromYCrCb(180, 128, 128),
			PaletteColorConversion.FromYCrCb(181, 128, 128),
			PaletteColorConversion.FromYCrCb(182, 128, 128),
			PaletteColorConversion.FromYCrCb(183, 128, 128),
			PaletteColorConversion.FromYCrCb(184, 128, 128),
			PaletteColorConversion.FromYCrCb(185, 128, 128),
			PaletteColorConversion.FromYCrCb(186, 128, 128),
			PaletteColorConversion.FromYCrCb(187, 128, 128),
			PaletteColorConversion.FromYCrCb(188, 128, 128),
			PaletteColorConversion.FromYCrCb(189, 128, 128),
			PaletteColorConversion.FromYCrCb(190, 128, 128),
			PaletteColorConversion.FromYCrCb(191, 128, 128),
			PaletteColorConversion.FromYCrCb(192, 128, 128),
			PaletteColorConversion.FromYCrCb(193, 128, 128),
			PaletteColorConversion.FromYCrCb(194, 128, 128),
			PaletteColorConversion.FromYCrCb(195, 128, 128),
			PaletteColorConversion.FromYCrCb(196, 128, 128),
			PaletteColorConversion.FromYCrCb(197, 128, 128),
			PaletteColorConversion.FromYCrCb(198, 128, 128),
			PaletteColorConversion.FromYCrCb(199, 128, 128),
			PaletteColorConversion.FromYCrCb(200, 128, 128),
			PaletteColorConversion.FromYCrCb(201, 128, 128),
			PaletteColorConversion.FromYCrCb(202, 128, 128),
			PaletteColorConversion.FromYCrCb(203, 128, 128),
			PaletteColorConversion.FromYCrCb(204, 128, 128),
			PaletteColorConversion.FromYCrCb(205, 128, 128),
			PaletteColorConversion.FromYCrCb(206, 128, 128),
			PaletteColorConversion.FromYCrCb(207, 128, 128),
			PaletteColorConversion.FromYCrCb(208, 128, 128),
			PaletteColorConversion.FromYCrCb(209, 128, 128),
			PaletteColorConversion.FromYCrCb(209, 128, 128),
			PaletteColorConversion.FromYCrCb(210, 128, 128),
			PaletteColorConversion.FromYCrCb(211, 128, 128),
			PaletteColorConversion.FromYCrCb(212, 128, 128),
			PaletteColorConversion.FromYCrCb(213, 128, 128),
			PaletteColorConversion.FromYCrCb(214, 128, 128),
			PaletteColorConversion.FromYCrCb(215, 128, 128),
			PaletteColorConversion.FromYCrCb(216, 128, 128),
			PaletteColorConversion.FromYCrCb(217, 128, 128),
			PaletteColorConversion.FromYCrCb(218, 128, 128),
			PaletteColorConversion.FromYCrCb(219, 128, 128),
			PaletteColorConversion.FromYCrCb(220, 128, 128),
			PaletteColorConversion.FromYCrCb(221, 128, 128),
			PaletteColorConversion.FromYCrCb(222, 128, 128),
			PaletteColorConversion.FromYCrCb(223, 128, 128),
			PaletteColorConversion.FromYCrCb(224, 128, 128),
			PaletteColorConversion.FromYCrCb(225, 128, 128),
			PaletteColorConversion.FromYCrCb(226, 128, 128),
			PaletteColorConversion.FromYCrCb(227, 128, 128),
			PaletteColorConversion.FromYCrCb(228, 128, 128),
			PaletteColorConversion.FromYCrCb(229, 128, 128),
			PaletteColorConversion.FromYCrCb(230, 128, 128),
			PaletteColorConversion.FromYCrCb(231, 128, 128),
			PaletteColorConversion.FromYCrCb(232, 128, 128),
			PaletteColorConversion.FromYCrCb(233, 128, 128),
			PaletteColorConversion.FromYCrCb(234, 128, 128),
			PaletteColorConversion.FromYCrCb(235, 128, 128)
		};

		/// <summary>
		/// Special colours for the arctic palette, different from the rain-style tables. Overflow
		/// (index 1) and default measurement (index 6) are both (53, 191, 107). Below span (index
		/// 2) is (67, 216, 98), the triple other tables use for overflow. The last two entries
		/// equal the last two of the lava table. SetSpecialColors still reads exactly the first
		/// seven positions.
		/// </summary>
		static Color[] _arcticPalettesFFFSpecialColors = new Color[]
		{
			PaletteColorConversion.FromYCrCb(30, 118, 191),
			PaletteColorConversion.FromYCrCb(53, 191, 107),
			PaletteColorConversion.FromYCrCb(67, 216, 98),
			PaletteColorConversion.FromYCrCb(36, 114, 216),
			PaletteColorConversion.FromYCrCb(117, 54, 70),
			PaletteColorConversion.FromYCrCb(210, 146, 16),
			PaletteColorConversion.FromYCrCb(53, 191, 107)
		};

		/// <summary>
		/// Main ramp for the arctic palette, 120 entries. The first argument rises from 31 to 177
		/// and drops back to 102, where the triple is (102, 128, 128). It then climbs again to 228.
		/// The third argument peaks at 239 early in the ramp. With 120 entries, this palette has
		/// fewer colours than the 224-entry ramps.
		/// </summary>
		static Color[] _arcticPaletteFFF = new Color[]
		{
			PaletteColorConversion.FromYCrCb(31, 117, 193),
			PaletteColorConversion.FromYCrCb(31, 117, 197),
			PaletteColorConversion.FromYCrCb(32, 116, 200),
			PaletteColorConversion.FromYCrCb(33, 116, 204),
			PaletteColorConversion.FromYCrCb(34, 115, 208),
			PaletteColorConversion.FromYCrCb(35, 115, 211),
			PaletteColorConversion.FromYCrCb(36, 114, 215),
			PaletteColorConversion.FromYCrCb(36, 113, 219),
			PaletteColorConversion.FromYCrCb(37, 113, 223),
			PaletteColorConversion.FromYCrCb(38, 112, 226),
			PaletteColorConversion.FromYCrCb(39, 112, 230),
			PaletteColorConversion.FromYCrCb(40, 111, 234),
			PaletteColorConversion.FromYCrCb(43, 109, 239),
			PaletteColorConversion.FromYCrCb(47, 106, 237),
			PaletteColorConversion.FromYCrCb(52, 102, 234),
			PaletteColorConversion.FromYCrCb(58, 98, 230),
			PaletteColorConversion.FromYCrCb(64, 93, 227),
			PaletteColorConversion.FromYCrCb(69, 89, 224),
			PaletteColorConversion.FromYCrCb(75, 85, 220),
			PaletteColorConversion.FromYCrCb(81, 83, 217),
			PaletteColorConversion.FromYCrCb(87, 80, 213),
			PaletteColorConversion.FromYCrCb(94, 77, 210),
			PaletteColorConversion.FromYCrCb(100, 74, 206),
			PaletteColorConversion.FromYCrCb(106, 72, 202),
			PaletteColorConversion.FromYCrCb(113, 68, 198),
			PaletteColorConversion.FromYCrCb(119, 66, 195),
			PaletteColorConversion.FromYCrCb(126, 63, 191),
			PaletteColorConversion.FromYCrCb(132, 60, 187),
			PaletteColorConversion.FromYCrCb(138, 58, 184),
			PaletteColorConversion.FromYCrCb(145, 55, 180),
			PaletteColorConversion.FromYCrCb(151, 52, 176),
			PaletteColorConversion.FromYCrCb(157, 49, 173),
			PaletteColorConversion.FromYCrCb(164, 46, 169),
			PaletteColorConversion.FromYCrCb(170, 44, 165),
			PaletteColorConversion.FromYCrCb(176, 41, 160),
			PaletteColorConversion.FromYCrCb(177, 43, 158),
			PaletteColorConversion.FromYCrCb(176, 44, 157),
			PaletteColorConversion.FromYCrCb(176, 47, 156),
			PaletteColorConversion.FromYCrCb(175, 49, 155),
			PaletteColorConversion.FromYCrCb(174, 51, 154),
			PaletteColorConversion.FromYCrCb(171, 54, 153),
			PaletteColorConversion.FromYCrCb(168, 58, 152),
			PaletteColorConversion.FromYCrCb(166, 62, 150),
			PaletteColorConversion.FromYCrCb(162, 67, 149),
			PaletteColorConversion.FromYCrCb(159, 71, 147),
			PaletteColorConversion.FromYCrCb(156, 75, 146),
			PaletteColorConversion.FromYCrCb(152, 79, 144),
			PaletteColorConversion.FromYCrCb(149, 84, 143),
			PaletteColorConversion.FromYCrCb(146, 87, 142),
			PaletteColorConversion.FromYCrCb(142, 90, 141),
			PaletteColorConversion.FromYCrCb(138, 94, 140),
			PaletteColorConversion.FromYCrCb(134, 97, 139),
			PaletteColorConversion.FromYCrCb(130, 100, 137),
			PaletteColorConversion.FromYCrCb(126, 104, 136),
			PaletteColorConversion.FromYCrCb(122, 107, 135),
			PaletteColorConversion.FromYCrCb(119, 111, 134),
			PaletteColorConversion.FromYCrCb(115, 114, 133),
			PaletteColorConversion.FromYCrCb(111, 118, 131),
			PaletteColorConversion.FromYCrCb(107, 121, 130),
			PaletteColorConversion.FromYCrCb(104, 125, 129),
			PaletteColorConversion.FromYCrCb(102, 128, 128),
			PaletteColorConversion.FromYCrCb(103, 131, 125),
			PaletteColorConversion.FromYCrCb(104, 134, 123),
			PaletteColorConversion.FromYCrCb(105, 137, 120),
			PaletteColorConversion.FromYCrCb(107, 140, 117),
			PaletteColorConversion.FromYCrCb(108, 143, 115),
			PaletteColorConversion.FromYCrCb(109, 146, 112),
			PaletteColorConversion.FromYCrCb(110, 148, 109),
			PaletteColorConversion.FromYCrCb(111, 151, 107),
			PaletteColorConversion.FromYCrCb(112, 154, 104),
			PaletteColorConversion.FromYCrCb(113, 157, 102),
			PaletteColorConversion.FromYCrCb(115, 160, 99),
			PaletteColorConversion.FromYCrCb(116, 163, 96),
			PaletteColorConversion.FromYCrCb(117, 166, 94),
			PaletteColorConversion.FromYCrCb(118, 169, 91),
			PaletteColorConversion.FromYCrCb(119, 172, 88),
			PaletteColorConversion.FromYCrCb(120, 175, 86),
			PaletteColorConversion.FromYCrCb(121, 178, 83),
			PaletteColorConversion.FromYCrCb(123, 181, 80),
			PaletteColorConversion.FromYCrCb(124, 183, 78),
			PaletteColorConversion.FromYCrCb(125, 186, 75),
			PaletteColorConversion.FromYCrCb(126, 189, 72),
			PaletteColorConversion.FromYCrCb(127, 192, 70),
			PaletteColorConversion.FromYCrCb(128, 195, 67),
			PaletteColorConversion.FromYCrCb(130, 198, 65),
			PaletteColorConversion.FromYCrCb(131, 201, 62),
			PaletteColorConversion.FromYCrCb(132, 203, 61),
			PaletteColorConversion.FromYCrCb(134, 201, 60),
			PaletteColorConversion.FromYCrCb(138, 198, 57),
			PaletteColorConversion.FromYCrCb(143, 195, 55),
			PaletteColorConversion.FromYCrCb(145, 194, 54),
			PaletteColorConversion.FromYCrCb(149, 191, 51),
			PaletteColorConversion.FromYCrCb(153, 188, 49),
			PaletteColorConversion.FromYCrCb(156, 186, 47),
			PaletteColorConversion.FromYCrCb(160, 183, 45),
			PaletteColorConversion.FromYCrCb(164, 180, 43),
			PaletteColorConversion.FromYCrCb(166, 178, 41),
			PaletteColorConversion.FromYCrCb(170, 175, 39),
			PaletteColorConversion.FromYCrCb(174, 172, 37),
			PaletteColorConversion.FromYCrCb(177, 170, 35),
			PaletteColorConversion.FromYCrCb(181, 167, 33),
			PaletteColorConversion.FromYCrCb(185, 165, 31),
			PaletteColorConversion.FromYCrCb(187, 163, 29),
			PaletteColorConversion.FromYCrCb(191, 160, 27),
			PaletteColorConversion.FromYCrCb(194, 158, 34),
			PaletteColorConversion.FromYCrCb(196, 156, 37),
			PaletteColorConversion.FromYCrCb(199, 155, 44),
			PaletteColorConversion.FromYCrCb(202, 152, 51),
			PaletteColorConversion.FromYCrCb(203, 151, 54),
			PaletteColorConversion.FromYCrCb(206, 149, 61),
			PaletteColorConversion.FromYCrCb(209, 147, 67),
			PaletteColorConversion.FromYCrCb(210, 146, 71),
			PaletteColorConversion.FromYCrCb(214, 144, 77),
			PaletteColorConversion.FromYCrCb(216, 142, 84),
			PaletteColorConversion.FromYCrCb(217, 141, 88),
			PaletteColorConversion.FromYCrCb(221, 138, 94),
			PaletteColorConversion.FromYCrCb(223, 137, 101),
			PaletteColorConversion.FromYCrCb(225, 136, 104),
			PaletteColorConversion.FromYCrCb(227, 134, 108),
			PaletteColorConversion.FromYCrCb(228, 133, 109)
		};

		/// <summary>
		/// Special colours for the lava palette. Underflow (index 0) is (16, 128, 128) and overflow
		/// (index 1) is (235, 128, 128): the first and last entries of the lava ramp. Index 2
		/// matches arctic's below-span entry, and indices 5 and 6 match arctic's isotherm 2 and
		/// default measurement entries. Only index 3 (126, 128, 128) and index 4 (137, 40, 58) are
		/// found in no other special table.
		/// </summary>
		static Color[] _lavaPalettesFFFSpecialColors = new Color[]
		{
			PaletteColorConversion.FromYCrCb(16, 128, 128),
			PaletteColorConversion.FromYCrCb(235, 128, 128),
			PaletteColorConversion.FromYCrCb(67, 216, 98),
			PaletteColorConversion.FromYCrCb(126, 128, 128),
			PaletteColorConversion.FromYCrCb(137, 40, 58),
			PaletteColorConversion.FromYCrCb(210, 146, 16),
			PaletteColorConversion.FromYCrCb(53, 191, 107)
		};

		/// <summary>
		/// Main ramp for the lava palette, 240 entries, the longest table here. The first argument
		/// climbs from 16 to about 100 and dips slightly. It then holds at 83 or 84 for a long
		/// stretch while the second argument climbs past 200. Finally it rises to 235. Several
		/// consecutive entries repeat, for example (97, 69, 152) three times. The ramp ends on the
		/// same triple as the grey ramp.
		/// </summary>
		static Color[] _lavaPaletteFFF = new Color[]
		{
			PaletteColorConversion.FromYCrCb(16, 128, 128),
			PaletteColorConversion.FromYCrCb(19, 127, 130),
			PaletteColorConversion.FromYCrCb(22, 126, 133),
			PaletteColorConversion.FromYCrCb(25, 125, 135),
			PaletteColorConversion.FromYCrCb(28, 124, 137),
			PaletteColorConversion.FromYCrCb(31, 122, 139),
			PaletteColorConversion.FromYCrCb(33, 122, 142),
			PaletteColorConversion.FromYCrCb(37, 120, 144),
			PaletteColorConversion.FromYCrCb(39, 119, 146),
			PaletteColorConversion.FromYCrCb(43, 118, 148),
			PaletteColorConversion.FromYCrCb(45, 117, 151),
			PaletteColorConversion.FromYCrCb(48, 116, 154),
			PaletteColorConversion.FromYCrCb(51, 115, 156),
			PaletteColorConversion.FromYCrCb(54, 114, 158),
			PaletteColorConversion.FromYCrCb(57, 112, 160),
			PaletteColorConversion.FromYCrCb(60, 112, 163),
			PaletteColorConversion.FromYCrCb(63, 110, 165),
			PaletteColorConversion.FromYCrCb(66, 109, 167),
			PaletteColorConversion.FromYCrCb(69, 108, 169),
			PaletteColorConversion.FromYCrCb(72, 107, 172),
			PaletteColorConversion.FromYCrCb(75, 106, 174),
			PaletteColorConversion.FromYCrCb(75, 104, 174),
			PaletteColorConversion.FromYCrCb(75, 104, 174),
			PaletteColorConversion.FromYCrCb(76, 102, 174),
			PaletteColorConversion.FromYCrCb(76, 100, 173),
			PaletteColorConversion.FromYCrCb(77, 99, 173),
			PaletteColorConversion.FromYCrCb(77, 98, 173),
			PaletteColorConversion.FromYCrCb(78, 96, 173),
			PaletteColorConversion.FromYCrCb(78, 95, 173),
			PaletteColorConversion.FromYCrCb(78, 94, 173),
			PaletteColorConversion.FromYCrCb(79, 93, 172),
			PaletteColorConversion.FromYCrCb(80, 91, 172),
			PaletteColorConversion.FromYCrCb(80, 90, 172),
			PaletteColorConversion.FromYCrCb(81, 89, 172),
			PaletteColorConversion.FromYCrCb(81, 87, 172),
			PaletteColorConversion.FromYCrCb(82, 85, 172),
			PaletteColorConversion.FromYCrCb(82, 84, 172),
			PaletteColorConversion.FromYCrCb(82, 83, 171),
			PaletteColorConversion.FromYCrCb(83, 81, 172),
			PaletteColorConversion.FromYCrCb(83, 80, 171),
			PaletteColorConversion.FromYCrCb(84, 79, 171),
			PaletteColorConversion.FromYCrCb(84, 78, 170),
			PaletteColorConversion.FromYCrCb(84, 78, 170),
			PaletteColorConversion.FromYCrCb(85, 78, 169),
			PaletteColorConversion.FromYCrCb(85, 77, 169),
			PaletteColorConversion.FromYCrCb(86, 77, 168),
			PaletteColorConversion.FromYCrCb(87, 76, 167),
			PaletteColorConversion.FromYCrCb(87, 76, 166),
			PaletteColorConversion.FromYCrCb(88, 76, 166),
			PaletteColorConversion.FromYCrCb(88, 75, 165),
			PaletteColorConversion.FromYCrCb(88, 75, 164),
			PaletteColorConversion.FromYCrCb(89, 75, 164),
			PaletteColorConversion.FromYCrCb(89, 75, 163),
			PaletteColorConversion.FromYCrCb(90, 74, 163),
			PaletteColorConversion.FromYCrCb(90, 74, 162),
			PaletteColorConversion.FromYCrCb(91, 73, 161),
			PaletteColorConversion.FromYCrCb(91, 73, 160),
			PaletteColorConversion.FromYCrCb(92, 73, 160),
			PaletteColorConversion.FromYCrCb(92, 72, 159),
			PaletteColorConversion.FromYCrCb(93, 72, 158),
			PaletteColorConversion.FromYCrCb(93, 72, 158),
			PaletteColorConversion.FromYCrCb(94, 71, 157),
			PaletteColorConversion.FromYCrCb(94, 71, 156),
			PaletteColorConversion.FromYCrCb(95, 71, 156),
			PaletteColorConversion.FromYCrCb(94, 71, 156),
			PaletteColorConversion.FromYCrCb(95, 71, 155),
			PaletteColorConversion.FromYCrCb(95, 70, 155),
			PaletteColorConversion.FromYCrCb(96, 70, 154),
			PaletteColorConversion.FromYCrCb(96, 70, 153),
			PaletteColorConversion.FromYCrCb(97, 69, 152),
			PaletteColorConversion.FromYCrCb(97, 69, 152),
			PaletteColorConversion.FromYCrCb(97, 69, 152),
			PaletteColorConversion.FromYCrCb(97, 69, 151),
			PaletteColorConversion.FromYCrCb(98, 68, 150),
			PaletteColorConversion.FromYCrCb(98, 68, 149),
			PaletteColorConversion.FromYCrCb(99, 68, 149),
			PaletteColorConversion.FromYCrCb(99, 67, 148),
			PaletteColorConversion.FromYCrCb(99, 67, 148),
			PaletteColorConversion.FromYCrCb(99, 67, 148),
			PaletteColorConversion.FromYCrCb(100, 67, 147),
			PaletteColorConversion.FromYCrCb(100, 67, 146),
			PaletteColorConversion.FromYCrCb(99, 71, 146),
			PaletteColorConversion.FromYCrCb(99, 75, 147),
			PaletteColorConversion.FromYCrCb(98, 80, 147),
			PaletteColorConversion.FromYCrCb(97, 84, 147),
			PaletteColorConversion.FromYCrCb(96, 88, 147),
			PaletteColorConversion.FromYCrCb(96, 93, 147),
			PaletteColorConversion.FromYCrCb(94, 97, 147),
			PaletteColorConversion.FromYCrCb(94, 101, 147),
			PaletteColorConversion.FromYCrCb(93, 106, 148),
			PaletteColorConversion.FromYCrCb(93, 110, 147),
			PaletteColorConversion.FromYCrCb(92, 115, 147),
			PaletteColorConversion.FromYCrCb(91, 119, 148),
			PaletteColorConversion.FromYCrCb(90, 124, 148),
			PaletteColorConversion.FromYCrCb(89, 128, 148),
			PaletteColorConversion.FromYCrCb(88, 132, 148),
			PaletteColorConversion.FromYCrCb(87, 137, 148),
			PaletteColorConversion.FromYCrCb(87, 141, 148),
			PaletteColorConversion.FromYCrCb(86, 145, 148),
			PaletteColorConversion.FromYCrCb(85, 150, 149),
			PaletteColorConversion.FromYCrCb(84, 154, 149),
			PaletteColorConversion.FromYCrCb(84, 156, 148),
			PaletteColorConversion.FromYCrCb(84, 157, 146),
			PaletteColorConversion.FromYCrCb(84, 159, 145),
			PaletteColorConversion.FromYCrCb(84, 161, 144),
			PaletteColorConversion.FromYCrCb(84, 163, 142),
			PaletteColorConversion.FromYCrCb(84, 164, 142),
			PaletteColorConversion.FromYCrCb(83, 166, 140),
			PaletteColorConversion.FromYCrCb(83, 167, 139),
			PaletteColorConversion.FromYCrCb(83, 169, 138),
			PaletteColorConversion.FromYCrCb(84, 171, 136),
			PaletteColorConversion.FromYCrCb(84, 172, 135),
			PaletteColorConversion.FromYCrCb(84, 174, 134),
			PaletteColorConversion.FromYCrCb(83, 175, 133),
			PaletteColorConversion.FromYCrCb(83, 177, 132),
			PaletteColorConversion.FromYCrCb(83, 179, 131),
			PaletteColorConversion.FromYCrCb(83, 180, 129),
			PaletteColorConversion.FromYCrCb(83, 182, 129),
			PaletteColorConversion.FromYCrCb(83, 184, 127),
			PaletteColorConversion.FromYCrCb(83, 185, 126),
			PaletteColorConversion.FromYCrCb(83, 187, 125),
			PaletteColorConversion.FromYCrCb(83, 188, 124),
			PaletteColorConversion.FromYCrCb(83, 189, 123),
			PaletteColorConversion.FromYCrCb(83, 190, 122),
			PaletteColorConversion.FromYCrCb(83, 191, 122),
			PaletteColorConversion.FromYCrCb(83, 192, 121),
			PaletteColorConversion.FromYCrCb(83, 193, 119),
			PaletteColorConversion.FromYCrCb(83, 194, 119),
			PaletteColorConversion.FromYCrCb(83, 195, 118),
			PaletteColorConversion.FromYCrCb(83, 196, 117),
			PaletteColorConversion.FromYCrCb(84, 197, 116),
			PaletteColorConversion.FromYCrCb(84, 198, 115),
			PaletteColorConversion.FromYCrCb(84, 199, 115),
			PaletteColorConversion.FromYCrCb(84, 200, 114),
			PaletteColorConversion.FromYCrCb(84, 201, 113),
			PaletteColorConversion.FromYCrCb(84, 202, 112),
			PaletteColorConversion.FromYCrCb(84, 203, 111),
			PaletteColorConversion.FromYCrCb(84, 204, 111),
			PaletteColorConversion.FromYCrCb(84, 205, 110),
			PaletteColorConversion.FromYCrCb(84, 206, 109),
			PaletteColorConversion.FromYCrCb(84, 207, 108),
			PaletteColorConversion.FromYCrCb(86, 207, 107),
			PaletteColorConversion.FromYCrCb(87, 208, 106),
			PaletteColorConversion.FromYCrCb(89, 208, 105),
			PaletteColorConversion.FromYCrCb(90, 209, 104),
			PaletteColorConversion.FromYCrCb(91, 210, 103),
			PaletteColorConversion.FromYCrCb(93, 210, 103),
			PaletteColorConversion.FromYCrCb(94, 211, 102),
			PaletteColorConversion.FromYCrCb(96, 211, 101),
			PaletteColorConversion.FromYCrCb(97, 211, 100),
			PaletteColorConversion.FromYCrCb(98, 212, 99),
			PaletteColorConversion.FromYCrCb(100, 213, 98),
			PaletteColorConversion.FromYCrCb(101, 213, 97),
			PaletteColorConversion.FromYCrCb(103, 213, 96),
			PaletteColorConversion.FromYCrCb(104, 214, 96),
			PaletteColorConversion.FromYCrCb(106, 215, 95),
			PaletteColorConversion.FromYCrCb(107, 215, 94),
			PaletteColorConversion.FromYCrCb(108, 215, 93),
			PaletteColorConversion.FromYCrCb(110, 216, 92),
			PaletteColorConversion.FromYCrCb(111, 217, 91),
			PaletteColorConversion.FromYCrCb(113, 217, 90),
			PaletteColorConversion.FromYCrCb(114, 217, 89),
			PaletteColorConversion.FromYCrCb(114, 216, 87),
			PaletteColorConversion.FromYCrCb(115, 215, 86),
			PaletteColorConversion.FromYCrCb(116, 215, 85),
			PaletteColorConversion.FromYCrCb(116, 214, 83),
			PaletteColorConversion.FromYCrCb(117, 214, 82),
			PaletteColorConversion.FromYCrCb(118, 213, 81),
			PaletteColorConversion.FromYCrCb(119, 213, 80),
			PaletteColorConversion.FromYCrCb(120, 212, 78),
			PaletteColorConversion.FromYCrCb(121, 211, 77),
			PaletteColorConversion.FromYCrCb(121, 211, 75),
			PaletteColorConversion.FromYCrCb(123, 210, 73),
			PaletteColorConversion.FromYCrCb(123, 209, 72),
			PaletteColorConversion.FromYCrCb(124, 209, 70),
			PaletteColorConversion.FromYCrCb(125, 208, 69),
			PaletteColorConversion.FromYCrCb(125, 208, 67),
			PaletteColorConversion.FromYCrCb(126, 207, 66),
			PaletteColorConversion.FromYCrCb(127, 207, 65),
			PaletteColorConversion.FromYCrCb(128, 206, 63),
			PaletteColorConversion.FromYCrCb(130, 205, 62),
			PaletteColorConversion.FromYCrCb(131, 204, 61),
			PaletteColorConversion.FromYCrCb(133, 202, 60),
			PaletteColorConversion.FromYCrCb(135, 201, 59),
			PaletteColorConversion.FromYCrCb(137, 199, 58),
			PaletteColorConversion.FromYCrCb(139, 198, 57),
			PaletteColorConversion.FromYCrCb(141, 197, 56),
			PaletteColorConversion.FromYCrCb(143, 195, 55),
			PaletteColorConversion.FromYCrCb(145, 194, 54),
			PaletteColorConversion.FromYCrCb(147, 192, 53),
			PaletteColorConversion.FromYCrCb(149, 191, 52),
			PaletteColorConversion.FromYCrCb(150, 190, 51),
			PaletteColorConversion.FromYCrCb(152, 188, 50),
			PaletteColorConversion.FromYCrCb(154, 187, 48),
			PaletteColorConversion.FromYCrCb(156, 185, 47),
			PaletteColorConversion.FromYCrCb(158, 184, 46),
			PaletteColorConversion.FromYCrCb(160, 183, 45),
			PaletteColorConversion.FromYCrCb(162, 181, 44),
			PaletteColorConversion.FromYCrCb(163, 180, 43),
			PaletteColorConversion.FromYCrCb(165, 179, 42),
			PaletteColorConversion.FromYCrCb(167, 178, 41),
			PaletteColorConversion.FromYCrCb(168, 177, 40),
			PaletteColorConversion.FromYCrCb(169, 176, 40),
			PaletteColorConversion.FromYCrCb(170, 175, 39),
			PaletteColorConversion.FromYCrCb(172, 174, 38),
			PaletteColorConversion.FromYCrCb(173, 173, 37),
			PaletteColorConversion.FromYCrCb(174, 172, 37),
			PaletteColorConversion.FromYCrCb(176, 171, 36),
			PaletteColorConversion.FromYCrCb(177, 170, 35),
			PaletteColorConversion.FromYCrCb(178, 169, 34),
			PaletteColorConversion.FromYCrCb(180, 168, 34),
			PaletteColorConversion.FromYCrCb(181, 167, 33),
			PaletteColorConversion.FromYCrCb(182, 166, 32),
			PaletteColorConversion.FromYCrCb(183, 166, 31),
			PaletteColorConversion.FromYCrCb(185, 165, 31),
			PaletteColorConversion.FromYCrCb(186, 163, 30),
			PaletteColorConversion.FromYCrCb(187, 163, 29),
			PaletteColorConversion.FromYCrCb(189, 162, 28),
			PaletteColorConversion.FromYCrCb(190, 161, 28),
			PaletteColorConversion.FromYCrCb(191, 160, 27),
			PaletteColorConversion.FromYCrCb(194, 158, 32),
			PaletteColorConversion.FromYCrCb(196, 156, 37),
			PaletteColorConversion.FromYCrCb(198, 155, 42),
			PaletteColorConversion.FromYCrCb(200, 154, 47),
			PaletteColorConversion.FromYCrCb(202, 152, 52),
			PaletteColorConversion.FromYCrCb(204, 150, 57),
			PaletteColorConversion.FromYCrCb(207, 149, 62),
			PaletteColorConversion.FromYCrCb(209, 147, 67),
			PaletteColorConversion.FromYCrCb(211, 145, 72),
			PaletteColorConversion.FromYCrCb(214, 144, 77),
			PaletteColorConversion.FromYCrCb(215, 142, 82),
			PaletteColorConversion.FromYCrCb(217, 141, 88),
			PaletteColorConversion.FromYCrCb(220, 139, 93),
			PaletteColorConversion.FromYCrCb(222, 138, 97),
			PaletteColorConversion.FromYCrCb(224, 136, 103),
			PaletteColorConversion.FromYCrCb(227, 134, 108),
			PaletteColorConversion.FromYCrCb(228, 133, 113),
			PaletteColorConversion.FromYCrCb(231, 131, 118),
			PaletteColorConversion.FromYCrCb(233, 130, 123),
			PaletteColorConversion.FromYCrCb(235, 128, 128)
		};

		/// <summary>
		/// Special colours for the palette registered as "Rainbow HC". It matches the rain table
		/// except at two positions. Below span (index 2) has 60 instead of 50 as its first value.
		/// The default measurement colour (index 6) comes from FromYCrCb(53, 191, 107) rather than
		/// from Color.FromArgb.
		/// </summary>
		static Color[] _rainHCPalettesFFFSpecialColors = new Color[]
		{
			PaletteColorConversion.FromYCrCb(41, 110, 240),
			PaletteColorConversion.FromYCrCb(67, 216, 98),
			PaletteColorConversion.FromYCrCb(60, 128, 128),
			PaletteColorConversion.FromYCrCb(170, 128, 128),
			PaletteColorConversion.FromYCrCb(100, 128, 128),
			PaletteColorConversion.FromYCrCb(150, 32, 32),
			PaletteColorConversion.FromYCrCb(53, 191, 107)
		};

		/// <summary>
		/// Main ramp for the "Rainbow HC" palette, 224 entries. The first argument rises and falls
		/// several times: 16 up to 98, down to 31, up to 154, down to 56, up to 191, down to 47,
		/// then up through 100 to 230. Within each stretch it moves in nearly even steps, such as
		/// +3 at the start. The ramp starts at (16, 128, 128) but ends at (230, 130, 127), not at
		/// the grey end point.
		/// </summary>
		static Color[] _rainHCPaletteFFF = new Color[]
		{
			PaletteColorConversion.FromYCrCb(16, 128, 128),
			PaletteColorConversion.FromYCrCb(19, 131, 130),
			PaletteColorConversion.FromYCrCb(22, 134, 133),
			PaletteColorConversion.FromYCrCb(25, 137, 135),
			PaletteColorConversion.FromYCrCb(28, 141, 138),
			PaletteColorConversion.FromYCrCb(31, 144, 140),
			PaletteColorConversion.FromYCrCb(34, 147, 143),
			PaletteColorConversion.FromYCrCb(37, 150, 145),
			PaletteColorConversion.FromYCrCb(40, 153, 148),
			PaletteColorConversion.FromYCrCb(43, 156, 150),
			PaletteColorConversion.FromYCrCb(46, 159, 153),
			PaletteColorConversion.FromYCrCb(49, 163, 155),
			PaletteColorConversion.FromYCrCb(52, 166, 158),
			PaletteColorConversion.FromYCrCb(55, 169, 160),
			PaletteColorConversion.FromYCrCb(59, 172, 163),
			PaletteColorConversion.FromYCrCb(62, 175, 165),
			PaletteColorConversion.FromYCrCb(65, 178, 168),
			PaletteColorConversion.FromYCrCb(68, 182, 170),
			PaletteColorConversion.FromYCrCb(71, 185, 173),
			PaletteColorConversion.FromYCrCb(74, 188, 175),
			PaletteColorConversion.FromYCrCb(77, 191, 178),
			PaletteColorConversion.FromYCrCb(80, 194, 180),
			PaletteColorConversion.FromYCrCb(83, 197, 183),
			PaletteColorConversion.FromYCrCb(86, 200, 185),
			PaletteColorConversion.FromYCrCb(89, 204, 188),
			PaletteColorConversion.FromYCrCb(92, 207, 190),
			PaletteColorConversion.FromYCrCb(95, 210, 193),
			PaletteColorConversion.FromYCrCb(98, 213, 195),
			PaletteColorConversion.FromYCrCb(96, 209, 195),
			PaletteColorConversion.FromYCrCb(93, 206, 195),
			PaletteColorConversion.FromYCrCb(91, 202, 195),
			PaletteColorConversion.FromYCrCb(88, 199, 195),
			PaletteColorConversion.FromYCrCb(86, 195, 195),
			PaletteColorConversion.FromYCrCb(83, 192, 195),
			PaletteColorConversion.FromYCrCb(81, 188, 195),
			PaletteColorConversion.FromYCrCb(78, 185, 195),
			PaletteColorConversion.FromYCrCb(76, 181, 195),
			PaletteColorConversion.FromYCrCb(73, 177, 195),
			PaletteColorConversion.FromYCrCb(71, 174, 195),
			PaletteColorConversion.FromYCrCb(68, 170, 195),
			PaletteColorConversion.FromYCrCb(66, 167, 195),
			PaletteColorConversion.FromYCrCb(63, 163, 195),
			PaletteColorConversion.FromYCrCb(61, 160, 195),
			PaletteColorConversion.FromYCrCb(58, 156, 195),
			PaletteColorConversion.FromYCrCb(56, 153, 195),
			PaletteColorConversion.FromYCrCb(53, 149, 195),
			PaletteColorConversion.FromYCrCb(51, 145, 195),
			PaletteColorConversion.FromYCrCb(48, 142, 195),
			PaletteColorConversion.FromYCrCb(46, 138, 195),
			PaletteColorConversion.FromYCrCb(43, 135, 195),
			PaletteColorConversion.FromYCrCb(41, 131, 195),
			PaletteColorConversion.FromYCrCb(38, 128, 195),
			PaletteColorConversion.FromYCrCb(36, 124, 195),
			PaletteColorConversion.FromYCrCb(33, 121, 195),
			PaletteColorConversion.FromYCrCb(31, 117, 195),
			PaletteColorConversion.FromYCrCb(36, 114, 194),
			PaletteColorConversion.FromYCrCb(40, 110, 193),
			PaletteColorConversion.FromYCrCb(45, 107, 191),
			PaletteColorConversion.FromYCrCb(49, 104, 190),
			PaletteColorConversion.FromYCrCb(54, 100, 189),
			PaletteColorConversion.FromYCrCb(58, 97, 188),
			PaletteColorConversion.FromYCrCb(63, 94, 186),
			PaletteColorConversion.FromYCrCb(67, 90, 185),
			PaletteColorConversion.FromYCrCb(72, 87, 184),
			PaletteColorConversion.FromYCrCb(77, 84, 183),
			PaletteColorConversion.FromYCrCb(81, 80, 182),
			PaletteColorConversion.FromYCrCb(86, 77, 180),
			PaletteColorConversion.FromYCrCb(90, 74, 179),
			PaletteColorConversion.FromYCrCb(95, 70, 178),
			PaletteColorConversion.FromYCrCb(99, 67, 177),
			PaletteColorConversion.FromYCrCb(104, 64, 175),
			PaletteColorConversion.FromYCrCb(108, 60, 174),
			PaletteColorConversion.FromYCrCb(113, 57, 173),
			PaletteColorConversion.FromYCrCb(118, 54, 172),
			PaletteColorConversion.FromYCrCb(122, 50, 171),
			PaletteColorConversion.FromYCrCb(127, 47, 169),
			PaletteColorConversion.FromYCrCb(131, 44, 168),
			PaletteColorConversion.FromYCrCb(136, 40, 167),
			PaletteColorConversion.FromYCrCb(140, 37, 166),
			PaletteColorConversion.FromYCrCb(145, 34, 164),
			PaletteColorConversion.FromYCrCb(149, 30, 163),
			PaletteColorConversion.FromYCrCb(154, 27, 162),
			PaletteColorConversion.FromYCrCb(150, 30, 160),
			PaletteColorConversion.FromYCrCb(147, 32, 158),
			PaletteColorConversion.FromYCrCb(143, 35, 156),
			PaletteColorConversion.FromYCrCb(139, 38, 154),
			PaletteColorConversion.FromYCrCb(136, 40, 151),
			PaletteColorConversion.FromYCrCb(132, 43, 149),
			PaletteColorConversion.FromYCrCb(129, 46, 147),
			PaletteColorConversion.FromYCrCb(125, 48, 145),
			PaletteColorConversion.FromYCrCb(121, 51, 143),
			PaletteColorConversion.FromYCrCb(118, 54, 141),
			PaletteColorConversion.FromYCrCb(114, 56, 139),
			PaletteColorConversion.FromYCrCb(110, 59, 137),
			PaletteColorConversion.FromYCrCb(107, 62, 135),
			PaletteColorConversion.FromYCrCb(103, 64, 132),
			PaletteColorConversion.FromYCrCb(100, 67, 130),
			PaletteColorConversion.FromYCrCb(96, 70, 128),
			PaletteColorConversion.FromYCrCb(92, 72, 126),
			PaletteColorConversion.FromYCrCb(89, 75, 124),
			PaletteColorConversion.FromYCrCb(85, 78, 122),
			PaletteColorConversion.FromYCrCb(81, 80, 120),
			PaletteColorConversion.FromYCrCb(78, 83, 118),
			PaletteColorConversion.FromYCrCb(74, 86, 116),
			PaletteColorConversion.FromYCrCb(71, 88, 113),
			PaletteColorConversion.FromYCrCb(67, 91, 111),
			PaletteColorConversion.FromYCrCb(63, 94, 109),
			PaletteColorConversion.FromYCrCb(60, 96, 107),
			PaletteColorConversion.FromYCrCb(56, 99, 105),
			PaletteColorConversion.FromYCrCb(61, 101, 102),
			PaletteColorConversion.FromYCrCb(65, 102, 99),
			PaletteColorConversion.FromYCrCb(70, 104, 97),
			PaletteColorConversion.FromYCrCb(75, 105, 94),
			PaletteColorConversion.FromYCrCb(79, 107, 91),
			PaletteColorConversion.FromYCrCb(84, 108, 88),
			PaletteColorConversion.FromYCrCb(89, 110, 85),
			PaletteColorConversion.FromYCrCb(93, 111, 83),
			PaletteColorConversion.FromYCrCb(98, 113, 80),
			PaletteColorConversion.FromYCrCb(103, 115, 77),
			PaletteColorConversion.FromYCrCb(107, 116, 74),
			PaletteColorConversion.FromYCrCb(112, 118, 71),
			PaletteColorConversion.FromYCrCb(117, 119, 69),
			PaletteColorConversion.FromYCrCb(121, 121, 66),
			PaletteColorConversion.FromYCrCb(126, 122, 63),
			PaletteColorConversion.FromYCrCb(130, 124, 60),
			PaletteColorConversion.FromYCrCb(135, 125, 58),
			PaletteColorConversion.FromYCrCb(140, 127, 55),
			PaletteColorConversion.FromYCrCb(144, 128, 52),
			PaletteColorConversion.FromYCrCb(149, 130, 49),
			PaletteColorConversion.FromYCrCb(154, 132, 46),
			PaletteColorConversion.FromYCrCb(158, 133, 44),
			PaletteColorConversion.FromYCrCb(163, 135, 41),
			PaletteColorConversion.FromYCrCb(168, 136, 38),
			PaletteColorConversion.FromYCrCb(172, 138, 35),
			PaletteColorConversion.FromYCrCb(177, 139, 32),
			PaletteColorConversion.FromYCrCb(182, 141, 30),
			PaletteColorConversion.FromYCrCb(186, 142, 27),
			PaletteColorConversion.FromYCrCb(191, 144, 24),
			PaletteColorConversion.FromYCrCb(186, 145, 27),
			PaletteColorConversion.FromYCrCb(181, 147, 30),
			PaletteColorConversion.FromYCrCb(176, 148, 33),
			PaletteColorConversion.FromYCrCb(171, 149, 36),
			PaletteColorConversion.FromYCrCb(166, 150, 39),
			PaletteColorConversion.FromYCrCb(161, 152, 42),
			PaletteColorConversion.FromYCrCb(156, 153, 45),
			PaletteColorConversion.FromYCrCb(151, 154, 48),
			PaletteColorConversion.FromYCrCb(146, 155, 51),
			PaletteColorConversion.FromYCrCb(141, 157, 54),
			PaletteColorConversion.FromYCrCb(136, 158, 57),
			PaletteColorConversion.FromYCrCb(131, 159, 60),
			PaletteColorConversion.FromYCrCb(126, 161, 63),
			PaletteColorConversion.FromYCrCb(121, 162, 66),
			PaletteColorConversion.FromYCrCb(117, 163, 68),
			PaletteColorConversion.FromYCrCb(112, 164, 71),
			PaletteColorConversion.FromYCrCb(107, 166, 74),
			PaletteColorConversion.FromYCrCb(102, 167, 77),
			PaletteColorConversion.FromYCrCb(97, 168, 80),
			PaletteColorConversion.FromYCrCb(92, 170, 83),
			PaletteColorConversion.FromYCrCb(87, 171, 86),
			PaletteColorConversion.FromYCrCb(82, 172, 89),
			PaletteColorConversion.FromYCrCb(77, 173, 92),
			PaletteColorConversion.FromYCrCb(72, 175, 95),
			PaletteColorConversion.FromYCrCb(67, 176, 98),
			PaletteColorConversion.FromYCrCb(62, 177, 101),
			PaletteColorConversion.FromYCrCb(57, 178, 104),
			PaletteColorConversion.FromYCrCb(52, 180, 107),
			PaletteColorConversion.FromYCrCb(47, 181, 110),
			PaletteColorConversion.FromYCrCb(49, 182, 110),
			PaletteColorConversion.FromYCrCb(51, 183, 110),
			PaletteColorConversion.FromYCrCb(53, 183, 109),
			PaletteColorConversion.FromYCrCb(55, 184, 109),
			PaletteColorConversion.FromYCrCb(56, 185, 109),
			PaletteColorConversion.FromYCrCb(58, 186, 109),
			PaletteColorConversion.FromYCrCb(60, 186, 108),
			PaletteColorConversion.FromYCrCb(62, 187, 108),
			PaletteColorConversion.FromYCrCb(64, 188, 108),
			PaletteColorConversion.FromYCrCb(66, 189, 108),
			PaletteColorConversion.FromYCrCb(68, 189, 107),
			PaletteColorConversion.FromYCrCb(70, 190, 107),
			PaletteColorConversion.FromYCrCb(72, 191, 107),
			PaletteColorConversion.FromYCrCb(74, 192, 107),
			PaletteColorConversion.FromYCrCb(75, 192, 106),
			PaletteColorConversion.FromYCrCb(77, 193, 106),
			PaletteColorConversion.FromYCrCb(79, 194, 106),
			PaletteColorConversion.FromYCrCb(81, 195, 106),
			PaletteColorConversion.FromYCrCb(83, 195, 105),
			PaletteColorConversion.FromYCrCb(85, 196, 105),
			PaletteColorConversion.FromYCrCb(87, 197, 105),
			PaletteColorConversion.FromYCrCb(89, 198, 105),
			PaletteColorConversion.FromYCrCb(91, 198, 104),
			PaletteColorConversion.FromYCrCb(92, 199, 104),
			PaletteColorConversion.FromYCrCb(94, 200, 104),
			PaletteColorConversion.FromYCrCb(96, 201, 104),
			PaletteColorConversion.FromYCrCb(98, 201, 103),
			PaletteColorConversion.FromYCrCb(100, 202, 103),
			PaletteColorConversion.FromYCrCb(104, 200, 104),
			PaletteColorConversion.FromYCrCb(109, 197, 105),
			PaletteColorConversion.FromYCrCb(113, 195, 105),
			PaletteColorConversion.FromYCrCb(118, 192, 106),
			PaletteColorConversion.FromYCrCb(122, 190, 107),
			PaletteColorConversion.FromYCrCb(127, 187, 108),
			PaletteColorConversion.FromYCrCb(131, 185, 109),
			PaletteColorConversion.FromYCrCb(136, 182, 110),
			PaletteColorConversion.FromYCrCb(140, 180, 110),
			PaletteColorConversion.FromYCrCb(145, 177, 111),
			PaletteColorConversion.FromYCrCb(149, 175, 112),
			PaletteColorConversion.FromYCrCb(154, 172, 113),
			PaletteColorConversion.FromYCrCb(158, 170, 114),
			PaletteColorConversion.FromYCrCb(163, 167, 115),
			PaletteColorConversion.FromYCrCb(167, 165, 115),
			PaletteColorConversion.FromYCrCb(172, 162, 116),
			PaletteColorConversion.FromYCrCb(176, 160, 117),
			PaletteColorConversion.FromYCrCb(181, 157, 118),
			PaletteColorConversion.FromYCrCb(185, 155, 119),
			PaletteColorConversion.FromYCrCb(190, 152, 120),
			PaletteColorConversion.FromYCrCb(194, 150, 120),
			PaletteColorConversion.FromYCrCb(199, 147, 121),
			PaletteColorConversion.FromYCrCb(203, 145, 122),
			PaletteColorConversion.FromYCrCb(208, 142, 123),
			PaletteColorConversion.FromYCrCb(212, 140, 124),
			PaletteColorConversion.FromYCrCb(217, 137, 125),
			PaletteColorConversion.FromYCrCb(221, 135, 125),
			PaletteColorConversion.FromYCrCb(226, 132, 126),
			PaletteColorConversion.FromYCrCb(230, 130, 127)
		};

		/// <summary>
		/// Special colours for the cool palette, identical to the rain and warm tables. Each table
		/// is a separate array, so changing one does not change the others.
		/// </summary>
		static Color[] _coolPalettesFFFSpecialColors = new Color[]
		{
			PaletteColorConversion.FromYCrCb(41, 110, 240),
			PaletteColorConversion.FromYCrCb(67, 216, 98),
			PaletteColorConversion.FromYCrCb(50, 128, 128),
			PaletteColorConversion.FromYCrCb(170, 128, 128),
			PaletteColorConversion.FromYCrCb(100, 128, 128),
			PaletteColorConversion.FromYCrCb(150, 32, 32),
			Color.FromArgb(230, 230, 230)
		};

        /// <summary>
        /// Main ramp for the cool palette, 113 entries. Most colours appear in consecutive pairs.
        /// Some entries also occur in the rain ramp, for example (129, 94, 87), while nearby ones
        /// differ by one unit. The last twelve entries, (160, 123, 47) through (179, 142, 35), are
        /// repeated exactly at the start of the warm ramp.
        /// </summary>
        static Color[] _coolPaletteFFF = new Color[]
		{
			PaletteColorConversion.FromYCrCb(25, 122, 159),
			PaletteColorConversion.FromYCrCb(25, 122, 159),
			PaletteColorConversion.FromYCrCb(25, 122, 160),
			PaletteColorConversion.FromYCrCb(25, 122, 160),
			PaletteColorConversion.FromYCrCb(25, 122, 160),
			PaletteColorConversion.FromYCrCb(25, 122, 160),
			PaletteColorConversion.FromYCrCb(25, 121, 161),
			PaletteColorConversion.FromYCrCb(25, 121, 161),
			PaletteColorConversion.FromYCrCb(26, 121, 163),
			PaletteColorConversion.FromYCrCb(26, 121, 163),
			PaletteColorConversion.FromYCrCb(28, 119, 165),
			PaletteColorConversion.FromYCrCb(28, 119, 165),
			PaletteColorConversion.FromYCrCb(32, 116, 165),
			PaletteColorConversion.FromYCrCb(32, 116, 165),
			PaletteColorConversion.FromYCrCb(39, 111, 166),
			PaletteColorConversion.FromYCrCb(43, 108, 167),
			PaletteColorConversion.FromYCrCb(43, 108, 167),
			PaletteColorConversion.FromYCrCb(47, 106, 168),
			PaletteColorConversion.FromYCrCb(47, 106, 168),
			PaletteColorConversion.FromYCrCb(49, 104, 170),
			PaletteColorConversion.FromYCrCb(49, 104, 170),
			PaletteColorConversion.FromYCrCb(54, 101, 172),
			PaletteColorConversion.FromYCrCb(54, 101, 172),
			PaletteColorConversion.FromYCrCb(55, 100, 173),
			PaletteColorConversion.FromYCrCb(55, 100, 173),
			PaletteColorConversion.FromYCrCb(56, 99, 174),
			PaletteColorConversion.FromYCrCb(56, 99, 174),
			PaletteColorConversion.FromYCrCb(58, 97, 175),
			PaletteColorConversion.FromYCrCb(62, 95, 178),
			PaletteColorConversion.FromYCrCb(62, 95, 178),
			PaletteColorConversion.FromYCrCb(64, 93, 179),
			PaletteColorConversion.FromYCrCb(64, 93, 179),
			PaletteColorConversion.FromYCrCb(66, 91, 180),
			PaletteColorConversion.FromYCrCb(66, 91, 180),
			PaletteColorConversion.FromYCrCb(68, 90, 182),
			PaletteColorConversion.FromYCrCb(68, 90, 182),
			PaletteColorConversion.FromYCrCb(71, 88, 185),
			PaletteColorConversion.FromYCrCb(71, 88, 185),
			PaletteColorConversion.FromYCrCb(73, 86, 186),
			PaletteColorConversion.FromYCrCb(73, 86, 186),
			PaletteColorConversion.FromYCrCb(75, 85, 188),
			PaletteColorConversion.FromYCrCb(75, 85, 188),
			PaletteColorConversion.FromYCrCb(79, 82, 190),
			PaletteColorConversion.FromYCrCb(81, 80, 191),
			PaletteColorConversion.FromYCrCb(81, 80, 191),
			PaletteColorConversion.FromYCrCb(84, 79, 192),
			PaletteColorConversion.FromYCrCb(84, 79, 192),
			PaletteColorConversion.FromYCrCb(84, 78, 192),
			PaletteColorConversion.FromYCrCb(84, 78, 192),
			PaletteColorConversion.FromYCrCb(86, 77, 192),
			PaletteColorConversion.FromYCrCb(86, 77, 192),
			PaletteColorConversion.FromYCrCb(89, 75, 194),
			PaletteColorConversion.FromYCrCb(89, 75, 194),
			PaletteColorConversion.FromYCrCb(90, 74, 194),
			PaletteColorConversion.FromYCrCb(90, 74, 194),
			PaletteColorConversion.FromYCrCb(93, 72, 194),
			PaletteColorConversion.FromYCrCb(95, 71, 193),
			PaletteColorConversion.FromYCrCb(95, 71, 193),
			PaletteColorConversion.FromYCrCb(97, 69, 191),
			PaletteColorConversion.FromYCrCb(97, 69, 191),
			PaletteColorConversion.FromYCrCb(98, 69, 189),
			PaletteColorConversion.FromYCrCb(98, 69, 189),
			PaletteColorConversion.FromYCrCb(100, 68, 186),
			PaletteColorConversion.FromYCrCb(100, 68, 186),
			PaletteColorConversion.FromYCrCb(103, 67, 183),
			PaletteColorConversion.FromYCrCb(103, 67, 183),
			PaletteColorConversion.FromYCrCb(104, 66, 177),
			PaletteColorConversion.FromYCrCb(104, 66, 177),
			PaletteColorConversion.FromYCrCb(105, 67, 172),
			PaletteColorConversion.FromYCrCb(105, 67, 172),
			PaletteColorConversion.FromYCrCb(106, 67, 164),
			PaletteColorConversion.FromYCrCb(107, 68, 157),
			PaletteColorConversion.FromYCrCb(107, 68, 157),
			PaletteColorConversion.FromYCrCb(107, 68, 154),
			PaletteColorConversion.FromYCrCb(107, 68, 154),
			PaletteColorConversion.FromYCrCb(108, 69, 149),
			PaletteColorConversion.FromYCrCb(108, 69, 149),
			PaletteColorConversion.FromYCrCb(109, 71, 139),
			PaletteColorConversion.FromYCrCb(109, 71, 139),
			PaletteColorConversion.FromYCrCb(113, 75, 126),
			PaletteColorConversion.FromYCrCb(113, 75, 126),
			PaletteColorConversion.FromYCrCb(116, 80, 117),
			PaletteColorConversion.FromYCrCb(116, 80, 117),
			PaletteColorConversion.FromYCrCb(120, 84, 107),
			PaletteColorConversion.FromYCrCb(125, 90, 95),
			PaletteColorConversion.FromYCrCb(125, 90, 95),
			PaletteColorConversion.FromYCrCb(129, 94, 87),
			PaletteColorConversion.FromYCrCb(129, 94, 87),
			PaletteColorConversion.FromYCrCb(133, 98, 80),
			PaletteColorConversion.FromYCrCb(133, 98, 80),
			PaletteColorConversion.FromYCrCb(136, 101, 74),
			PaletteColorConversion.FromYCrCb(136, 101, 74),
			PaletteColorConversion.FromYCrCb(142, 107, 66),
			PaletteColorConversion.FromYCrCb(142, 107, 66),
			PaletteColorConversion.FromYCrCb(146, 111, 62),
			PaletteColorConversion.FromYCrCb(146, 111, 62),
			PaletteColorConversion.FromYCrCb(150, 114, 57),
			PaletteColorConversion.FromYCrCb(150, 114, 57),
			PaletteColorConversion.FromYCrCb(153, 117, 53),
			PaletteColorConversion.FromYCrCb(156, 120, 50),
			PaletteColorConversion.FromYCrCb(156, 120, 50),
			PaletteColorConversion.FromYCrCb(160, 123, 47),
			PaletteColorConversion.FromYCrCb(160, 123, 47),
			PaletteColorConversion.FromYCrCb(163, 127, 44),
			PaletteColorConversion.FromYCrCb(163, 127, 44),
			PaletteColorConversion.FromYCrCb(166, 130, 42),
			PaletteColorConversion.FromYCrCb(166, 130, 42),
			PaletteColorConversion.FromYCrCb(171, 134, 39),
			PaletteColorConversion.FromYCrCb(171, 134, 39),
			PaletteColorConversion.FromYCrCb(173, 136, 37),
			PaletteColorConversion.FromYCrCb(173, 136, 37),
			PaletteColorConversion.FromYCrCb(175, 138, 37),
			PaletteColorConversion.FromYCrCb(179, 142, 35)
		};

		/// <summary>
		/// Special colours for the warm palette, identical to the rain and cool tables.
		/// SetSpecialColors copies them onto _warm in the same positional order as for every other
		/// palette.
		/// </summary>
		static Color[] _warmPalettesFFFSpecialColors = new Color[]
		{
			PaletteColorConversion.FromYCrCb(41, 110, 240),
			PaletteColorConversion.FromYCrCb(67, 216, 98),
			PaletteColorConversion.FromYCrCb(50, 128, 128),
			PaletteColorConversion.FromYCrCb(170, 128, 128),
			PaletteColorConversion.FromYCrCb(100, 128, 128),
			PaletteColorConversion.FromYCrCb(150, 32, 32),
			Color.FromArgb(230, 230, 230)
		};

		/// <summary>
		/// Main ramp for the warm palette, 123 entries. It opens with the same twelve entries that
		/// close the cool ramp. It then runs through a stretch where the first argument sits at 99
		/// to 103 with the second argument near 223, and ends at (218, 141, 113). As in the cool
		/// ramp, most colours appear twice in a row.
		/// </summary>
		static Color[] _warmPaletteFFF = new Color[]
		{
			PaletteColorConversion.FromYCrCb(160, 123, 47),
			PaletteColorConversion.FromYCrCb(160, 123, 47),
			PaletteColorConversion.FromYCrCb(163, 127, 44),
			PaletteColorConversion.FromYCrCb(163, 127, 44),
			PaletteColorConversion.FromYCrCb(166, 130, 42),
			PaletteColorConversion.FromYCrCb(166, 130, 42),
			PaletteColorConversion.FromYCrCb(171, 134, 39),
			PaletteColorConversion.FromYCrCb(171, 134, 39),
			PaletteColorConversion.FromYCrCb(173, 136, 37),
			PaletteColorConversion.FromYCrCb(173, 136, 37),
			PaletteColorConversion.FromYCrCb(175, 138, 37),
			PaletteColorConversion.FromYCrCb(179, 142, 35),
			PaletteColorConversion.FromYCrCb(179, 142, 35),
			PaletteColorConversion.FromYCrCb(180, 145, 35),
			PaletteColorConversion.FromYCrCb(180, 145, 35),
			PaletteColorConversion.FromYCrCb(181, 147, 35),
			PaletteColorConversion.FromYCrCb(181, 147, 35),
			PaletteColorConversion.FromYCrCb(181, 149, 35),
			PaletteColorConversion.FromYCrCb(181, 149, 35),
			PaletteColorConversion.FromYCrCb(183, 152, 35),
			PaletteColorConversion.FromYCrCb(183, 152, 35),
			PaletteColorConversion.FromYCrCb(183, 152, 35),
			PaletteColorConversion.FromYCrCb(183, 152, 35),
			PaletteColorConversion.FromYCrCb(183, 153, 35),
			PaletteColorConversion.FromYCrCb(183, 153, 35),
			PaletteColorConversion.FromYCrCb(183, 155, 36),
			PaletteColorConversion.FromYCrCb(182, 158, 37),
			PaletteColorConversion.FromYCrCb(182, 158, 37),
			PaletteColorConversion.FromYCrCb(181, 160, 37),
			PaletteColorConversion.FromYCrCb(181, 160, 37),
			PaletteColorConversion.FromYCrCb(180, 162, 39),
			PaletteColorConversion.FromYCrCb(180, 162, 39),
			PaletteColorConversion.FromYCrCb(180, 163, 39),
			PaletteColorConversion.FromYCrCb(180, 163, 39),
			PaletteColorConversion.FromYCrCb(178, 166, 42),
			PaletteColorConversion.FromYCrCb(178, 166, 42),
			PaletteColorConversion.FromYCrCb(176, 168, 43),
			PaletteColorConversion.FromYCrCb(176, 168, 43),
			PaletteColorConversion.FromYCrCb(175, 170, 45),
			PaletteColorConversion.FromYCrCb(171, 174, 48),
			PaletteColorConversion.FromYCrCb(171, 174, 48),
			PaletteColorConversion.FromYCrCb(168, 176, 50),
			PaletteColorConversion.FromYCrCb(168, 176, 50),
			PaletteColorConversion.FromYCrCb(166, 178, 52),
			PaletteColorConversion.FromYCrCb(166, 178, 52),
			PaletteColorConversion.FromYCrCb(164, 180, 54),
			PaletteColorConversion.FromYCrCb(164, 180, 54),
			PaletteColorConversion.FromYCrCb(162, 181, 56),
			PaletteColorConversion.FromYCrCb(162, 181, 56),
			PaletteColorConversion.FromYCrCb(156, 185, 61),
			PaletteColorConversion.FromYCrCb(156, 185, 61),
			PaletteColorConversion.FromYCrCb(153, 188, 64),
			PaletteColorConversion.FromYCrCb(153, 188, 64),
			PaletteColorConversion.FromYCrCb(149, 191, 67),
			PaletteColorConversion.FromYCrCb(141, 197, 74),
			PaletteColorConversion.FromYCrCb(141, 197, 74),
			PaletteColorConversion.FromYCrCb(135, 201, 79),
			PaletteColorConversion.FromYCrCb(135, 201, 79),
			PaletteColorConversion.FromYCrCb(130, 205, 83),
			PaletteColorConversion.FromYCrCb(130, 205, 83),
			PaletteColorConversion.FromYCrCb(124, 208, 88),
			PaletteColorConversion.FromYCrCb(124, 208, 88),
			PaletteColorConversion.FromYCrCb(117, 213, 94),
			PaletteColorConversion.FromYCrCb(117, 213, 94),
			PaletteColorConversion.FromYCrCb(113, 216, 98),
			PaletteColorConversion.FromYCrCb(113, 216, 98),
			PaletteColorConversion.FromYCrCb(109, 218, 102),
			PaletteColorConversion.FromYCrCb(103, 222, 107),
			PaletteColorConversion.FromYCrCb(103, 222, 107),
			PaletteColorConversion.FromYCrCb(102, 223, 109),
			PaletteColorConversion.FromYCrCb(102, 223, 109),
			PaletteColorConversion.FromYCrCb(101, 223, 110),
			PaletteColorConversion.FromYCrCb(101, 223, 110),
			PaletteColorConversion.FromYCrCb(100, 223, 112),
			PaletteColorConversion.FromYCrCb(100, 223, 112),
			PaletteColorConversion.FromYCrCb(100, 223, 113),
			PaletteColorConversion.FromYCrCb(100, 223, 113),
			PaletteColorConversion.FromYCrCb(99, 223, 116),
			PaletteColorConversion.FromYCrCb(99, 223, 116),
			PaletteColorConversion.FromYCrCb(100, 222, 118),
			PaletteColorConversion.FromYCrCb(100, 222, 118),
			PaletteColorConversion.FromYCrCb(101, 221, 119),
			PaletteColorConversion.FromYCrCb(107, 216, 118),
			PaletteColorConversion.FromYCrCb(107, 216, 118),
			PaletteColorConversion.FromYCrCb(111, 213, 118),
			PaletteColorConversion.FromYCrCb(111, 213, 118),
			PaletteColorConversion.FromYCrCb(117, 210, 117),
			PaletteColorConversion.FromYCrCb(117, 210, 117),
			PaletteColorConversion.FromYCrCb(122, 206, 116),
			PaletteColorConversion.FromYCrCb(122, 206, 116),
			PaletteColorConversion.FromYCrCb(131, 200, 113),
			PaletteColorConversion.FromYCrCb(131, 200, 113),
			PaletteColorConversion.FromYCrCb(138, 196, 111),
			PaletteColorConversion.FromYCrCb(138, 196, 111),
			PaletteColorConversion.FromYCrCb(140, 194, 111),
			PaletteColorConversion.FromYCrCb(143, 193, 111),
			PaletteColorConversion.FromYCrCb(143, 193, 111),
			PaletteColorConversion.FromYCrCb(151, 187, 110),
			PaletteColorConversion.FromYCrCb(151, 187, 110),
			PaletteColorConversion.FromYCrCb(157, 184, 109),
			PaletteColorConversion.FromYCrCb(157, 184, 109),
			PaletteColorConversion.FromYCrCb(162, 181, 109),
			PaletteColorConversion.FromYCrCb(162, 181, 109),
			PaletteColorConversion.FromYCrCb(167, 177, 108),
			PaletteColorConversion.FromYCrCb(167, 177, 108),
			PaletteColorConversion.FromYCrCb(175, 172, 107),
			PaletteColorConversion.FromYCrCb(175, 172, 107),
			PaletteColorConversion.FromYCrCb(181, 168, 107),
			PaletteColorConversion.FromYCrCb(181, 168, 107),
			PaletteColorConversion.FromYCrCb(186, 163, 107),
			PaletteColorConversion.FromYCrCb(194, 158, 107),
			PaletteColorConversion.FromYCrCb(194, 158, 107),
			PaletteColorConversion.FromYCrCb(199, 155, 108),
			PaletteColorConversion.FromYCrCb(199, 155, 108),
			PaletteColorConversion.FromYCrCb(203, 151, 109),
			PaletteColorConversion.FromYCrCb(203, 151, 109),
			PaletteColorConversion.FromYCrCb(209, 147, 109),
			PaletteColorConversion.FromYCrCb(209, 147, 109),
			PaletteColorConversion.FromYCrCb(212, 145, 112),
			PaletteColorConversion.FromYCrCb(212, 145, 112),
			PaletteColorConversion.FromYCrCb(215, 143, 114),
			PaletteColorConversion.FromYCrCb(215, 143, 114),
			PaletteColorConversion.FromYCrCb(218, 141, 113)
		};

		/// <summary>
		/// Copies seven colours onto a palette strictly by position, with no check on the array's
		/// length. An array shorter than seven throws IndexOutOfRangeException. Inside the static
		/// constructor, that makes the whole class unusable, and every later access throws
		/// TypeInitializationException. Entries past index 6 are ignored. A null palette or array
		/// throws before anything is assigned. Each assignment is independent, so their order does
		/// not matter; the mapping from index to property does.
		/// </summary>
		private static void SetSpecialColors(Palette palette, Color[] colors)
		{
			// Index 0 sets the underflow colour. For iron, rain, grey, "Rainbow HC", cool and warm
			// this is FromYCrCb(41, 110, 240); for arctic it is (30, 118, 191); for lava it is
			// (16, 128, 128).
			palette.SpecialColorUnderflow = colors[0];
			// Index 1 sets the overflow colour. Six tables use (67, 216, 98) here; arctic uses
			// (53, 191, 107), and lava uses (235, 128, 128), its ramp's last entry.
			palette.SpecialColorOverflow  = colors[1];
			// Index 2 sets the below-span colour. For example, the iron, rain, cool and warm
			// tables give (50, 128, 128), while grey gives (100, 128, 128).
			palette.SpecialColorBelowSpan = colors[2];
			// Index 3 sets the above-span colour. For example, (170, 128, 128) in the rain-style
			// tables and (145, 128, 128) in grey's.
			palette.SpecialColorAboveSpan = colors[3];
			// Index 4 sets the first isotherm colour. For example, the rain table gives (100, 128,
			// 128) and lava's gives (137, 40, 58).
			palette.SpecialColorIsotherm1 = colors[4];
			// Index 5 sets the second isotherm colour. For iron it is (100, 110, 240); for rain,
			// cool, warm and "Rainbow HC" it is (150, 32, 32).
			palette.SpecialColorIsotherm2 = colors[5];
			// Index 6 sets the default measurement colour. It is the only position filled by
			// Color.FromArgb in some tables (iron, rain, cool, warm), so those colours bypass the
			// YCrCb conversion.
			palette.SpecialColorDefaultMeasurement = colors[6];
		}
		
		/// <summary>
		/// Cached iron palette, assigned only in the static constructor because it is readonly. The
		/// field can never point to another object, though the object's own properties are still
		/// settable.
		/// </summary>
		private static readonly Palette _iron;
		/// <summary>
		/// Cached grey palette. It is both the source of the Grey property and the object
		/// PaletteFromId returns when an identifier is not registered.
		/// </summary>
		private static readonly Palette _grey;
		/// <summary>
		/// Cached palette registered as "Rainbow"; the Rain property constructs from it.
		/// </summary>
		private static readonly Palette _rain;
		/// <summary>
		/// Cached palette registered as "Arctic".
		/// </summary>
		private static readonly Palette _arctic;
		/// <summary>
		/// Cached palette registered as "Lava".
		/// </summary>
		private static readonly Palette _lava;
		/// <summary>
		/// Cached palette registered as "Rainbow HC"; the RainHC property constructs from it.
		/// </summary>
		private static readonly Palette _rainHC;
		/// <summary>
		/// Cached palette registered as "Cool".
		/// </summary>
		private static readonly Palette _cool;
		/// <summary>
		/// Cached palette registered as "Warm".
		/// </summary>
		private static readonly Palette _warm;
		/// <summary>
		/// Maps each identifier to its cached palette. SortedList keeps keys in sorted order and
		/// finds them by binary search with the default string comparer, which is case-sensitive.
		/// It holds the same objects as the eight fields above, so a lookup and a field refer to
		/// one instance.
		/// </summary>
		private static readonly System.Collections.Generic.SortedList<string, Palette> _palettes;

		/// <summary>
		/// Runs once, before the first use of any static member; all array initializers above have
		/// already run when this body starts. Each block creates a Palette, sets its identifier,
		/// copies the matching ramp into a new list, applies the special colours, and registers it.
		/// If any step throws, such as a duplicate key or a special table shorter than seven, the
		/// type stays unusable and every later access throws TypeInitializationException.
		/// </summary>
		static Palettes()
		{
			// Creates the list before any Add call below; it is readonly, so this is its only
			// assignment.
			_palettes = new System.Collections.Generic.SortedList<string, Palette>();

			//iron
			_iron = new Palette();
			// The identifier doubles as the dictionary key on the registration line below.
			// Changing this string changes what PaletteFromId accepts, but not what the Iron
			// property returns.
			_iron.PaletteIdentifier = "Iron";
			// new List<Color>(array) copies the array's elements into a separate list. Later
			// changes to PaletteColors therefore do not write back into _ironPalettesFFF, and each
			// palette owns its own list.
			_iron.PaletteColors = new System.Collections.Generic.List<Color> (_ironPalettesFFF); 
			// Must run after the Palette exists. It only sets the seven special-colour properties
			// and does not touch PaletteColors.
			SetSpecialColors(_iron, _ironPalettesFFFSpecialColors);
			// Registers under the identifier just assigned. SortedList.Add throws
			// ArgumentException if the key is already present, so all eight identifiers must stay
			// distinct for the static constructor to complete.
			_palettes.Add(_iron.PaletteIdentifier, _iron);
			
			//rain
			_rain = new Palette();
			// "Rainbow" is the lookup key; the property and field names use "rain" instead.
			_rain.PaletteIdentifier = "Rainbow";
			// Copies the 224-entry rain ramp into this palette's own list.
			_rain.PaletteColors = new System.Collections.Generic.List<Color> (_rainPaletteFFF);
			// Besides grey, this is the only palette that is given a PaletteVersion here; the
			// others do not assign one in this code.
			_rain.PaletteVersion = "1.2.1 21-Jan-2013";
			// Applies the rain special table, whose values are also used by cool and warm.
			SetSpecialColors(_rain, _rainPalettesFFFSpecialColors);
			// Registers the palette under "Rainbow". The string "Rainbow HC" registered later is a
			// different key, so both coexist.
			_palettes.Add(_rain.PaletteIdentifier, _rain);
			
			// grey
			_grey = new Palette();
			// Registered as "Gray", not "Grey". PaletteFromId("Grey") misses the key but still
			// returns this palette through the fallback, while "Gray" finds it directly. Both
			// calls yield the same object.
			_grey.PaletteIdentifier = "Gray";
			// Copies the 224-entry grey ramp, whose second and third arguments are all 128.
			_grey.PaletteColors = new System.Collections.Generic.List<Color> (_greyPaletteFFF);
			// Gives the grey palette its version string; the other palettes, apart from rain, are
			// left without one here.
			_grey.PaletteVersion = "1.1.2 07-Oct-2010";
			// Applies the grey special table, in which isotherm 2 and the default measurement
			// share one colour.
			SetSpecialColors(_grey, _greyPalettesFFFSpecialColors);
			// Registers _grey in the list. It is the same object PaletteFromId returns as its
			// fallback, so a hit on "Gray" and a miss both return it.
			_palettes.Add(_grey.PaletteIdentifier, _grey);
			
			// arctic
			_arctic = new Palette();
			// Identifier and property name match: "Arctic".
			_arctic.PaletteIdentifier = "Arctic";
			// Copies the 120-entry arctic ramp into its own list.
			_arctic.PaletteColors = new System.Collections.Generic.List<Color> (_arcticPaletteFFF);
			// Applies the arctic special table, whose overflow and default measurement entries are
			// the same colour.
			SetSpecialColors(_arctic, _arcticPalettesFFFSpecialColors);
			// Registers the palette under "Arctic".
			_palettes.Add(_arctic.PaletteIdentifier, _arctic);
			
			// lava
			_lava = new Palette();
			// Identifier and property name match: "Lava".
			_lava.PaletteIdentifier = "Lava";
			// Copies the 240-entry lava ramp, the longest of the eight.
			_lava.PaletteColors = new System.Collections.Generic.List<Color> (_lavaPaletteFFF);
			// Applies the lava special table, whose underflow and overflow equal the ramp's first
			// and last colours.
			SetSpecialColors(_lava, _lavaPalettesFFFSpecialColors);
			// Registers the palette under "Lava".
			_palettes.Add(_lava.PaletteIdentifier, _lava);

			// rain HC
			_rainHC = new Palette();
			// The key contains a space: "Rainbow HC". Lookups must match it exactly, including
			// case.
			_rainHC.PaletteIdentifier = "Rainbow HC";
			// Copies the 224-entry ramp whose first argument rises and falls several times.
			_rainHC.PaletteColors = new System.Collections.Generic.List<Color> (_rainHCPaletteFFF);
			// Applies the special table that differs from rain's only at below span and default
			// measurement.
			SetSpecialColors(_rainHC, _rainHCPalettesFFFSpecialColors);
			// Registers the palette under "Rainbow HC".
			_palettes.Add(_rainHC.PaletteIdentifier, _rainHC);
			
			// cool
			_cool = new Palette();
			// Identifier and property name match: "Cool".
			_cool.PaletteIdentifier = "Cool";
			// Copies the 113-entry cool ramp into its own list.
			_cool.PaletteColors = new System.Collections.Generic.List<Color> (_coolPaletteFFF);
			// Applies special colours equal in value to rain's and warm's, read from cool's own
			// array.
			SetSpecialColors(_cool, _coolPalettesFFFSpecialColors);
			// Registers the palette under "Cool".
			_palettes.Add(_cool.PaletteIdentifier, _cool);
			
			// warm
			_warm = new Palette();
			// Identifier and property name match: "Warm".
			_warm.PaletteIdentifier = "Warm";
			// Copies the 123-entry warm ramp, which begins with the cool ramp's last twelve
			// entries.
			_warm.PaletteColors = new System.Collections.Generic.List<Color> (_warmPaletteFFF);
			// Applies special colours equal in value to rain's and cool's.
			SetSpecialColors(_warm, _warmPalettesFFFSpecialColors);
			// Registers the last palette; after this the list holds eight keys.
			_palettes.Add(_warm.PaletteIdentifier, _warm);
		}

		/// <summary>
		/// Looks up a palette by exact, case-sensitive identifier and returns the stored object,
		/// not a copy constructed through Palette's constructor. For example, "Iron" and "Rainbow
		/// HC" are found, but "iron", "Rain" and an empty string are not, and return the grey
		/// palette. A null id throws ArgumentNullException from SortedList.ContainsKey instead of
		/// falling back.
		/// </summary>
		public static Palette PaletteFromId(string id)
		{
			// Checks the key first because the SortedList indexer throws KeyNotFoundException for
			// an absent key. The indexer below is therefore reached only for registered
			// identifiers.
			if (_palettes.ContainsKey(id))
			{
				// Returns the cached instance itself, the same object that the matching property
				// passes to Palette's constructor.
				return _palettes[id];
			}
			// Fallback for any unregistered identifier: the cached grey palette, the same object
			// stored under "Gray".
			return _grey;
		}
	}
}
