/*
 * Weights as numbers from 50 to 950, where many names alias one value (Heavy and Black are both
 * 900), so ordering comparisons such as ParseDescriptor's check against Bold use these numbers.
 */
namespace Zenlavo.Drawing.Internal {
	public enum FontWeight
	{
		Black = 900,
		Bold = 700,
		DemiBold = 600,
		ExtraBold = 800,
		ExtraLight = 200,
		Heavy = 900,
		Light = 300,
		Medium = 500,
		Normal = 400,
		Regular = 400,
		SemiBold = 600,
		Thin = 100,
		UltraBold = 800,
		UltraLight = 200,
		SemiLight = 350,
		ExtraBlack = 950,
		UltraBlack = 950,
		Verythin = 50,
		Semilight = SemiLight,
		Semibold = SemiBold,
		Thick = ExtraBold,
		Extrablack = ExtraBlack,
		FW_NORMAL = Normal
	}
}
