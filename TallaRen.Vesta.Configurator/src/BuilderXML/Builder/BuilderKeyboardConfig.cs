/*
 * Builds the XML-model KeyboardConfig for one keyboard from its database entity, covering header
 * fields, panels, public and local LEDs, keys, sections and access-key buttons.
 * BuildKeyboardConfig is the entry point: it fills the fixed fields, then calls private extension
 * helpers in sequence, each appending to one collection of the shared config. AuxDate is a byte
 * buffer shared by the builder and AddAuxDate: bytes 60 to 63 hold the data-version date and
 * password, and AddAuxDate packs 2-bit LED and key states from the front through WriteState.
 * AddKeys runs before AddIButtons, so key-level access keys merge only among themselves and
 * keyboard-level ones are appended after them.
 */
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Converter;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using System.Linq;
 
 
namespace TallaRen.Vesta.Configurator.BuilderXML.Builder {
	internal static class BuilderKeyboardConfig {
		internal static KeyboardConfig BuildKeyboardConfig(Keyboard keyboard, uint format,
				List<Device> rootDevices, IRepositoryManager manager) {
			var deviceInfo = DeviceInfoHelper.DeviceInfos[keyboard.Device.Type];
			var pass = new int[2];
			if (!string.IsNullOrEmpty(keyboard.Device.Setting.PasswordConfig)) {
				// Two digits a byte, as in the panel's configuration ("1234" gives 0x12 and 0x34).
				keyboard.Device.Setting.PasswordConfig.Chunk(2).ForEach((c, i) => pass[i] = Convert.ToInt32(new string(c), 16));
			}
			// The value is the number of whole days since LineRootConfig.StartDate, or 0 when the
			// data version is on or before it; 300 days gives 300 (0x012C).
			var dataVersion =
				(short)(keyboard.DataVersion.Date > LineRootConfig.StartDate ? (keyboard.DataVersion.Date - LineRootConfig.StartDate).Days : 0);
			// BitConverter uses machine byte order, so on a little-endian machine 0x012C becomes
			// [0x2C, 0x01] and the low byte lands at index 60.
			var dataDate = BitConverter.GetBytes(dataVersion);
			// The AuxDate entries assign through the indexer of the buffer the new object already
			// holds, so that buffer must have at least 64 bytes.
			var keyboardConfig = new KeyboardConfig() {
				Format = format.ToString(),
				Serial = keyboard.Device.SerialNumber,
				Type = deviceInfo.TypeString ?? string.Empty,
				PanelId = keyboard.Device.Address.ToString(),
				CheckConnectRs1 = keyboard.CheckConnectRs1 ? "1" : "0",
				CheckConnectRs2 = keyboard.CheckConnectRs2 ? "1" : "0",
				DeviceType = keyboard.Device.Type,
				AuxDate = {
					[60] = dataDate[0],
					[61] = dataDate[1],
					[62] = (byte)pass[0],
					[63] = (byte)pass[1]
				}
			};
			// Single throws unless the keyboard has exactly one public LED of type Power, and
			// GetLocalLedState makes the same demand for each type it reads.
			var powerLed = keyboard.PublicLeds.Single(item => item.Type == ELedType.Power);
			keyboardConfig.LedBadIsLocal = GetLocalLedState(keyboard, ELedType.Bad);
			keyboardConfig.LedFireIsLocal = GetLocalLedState(keyboard, ELedType.Fire);
			keyboardConfig.LedStartIsLocal = GetLocalLedState(keyboard, ELedType.Start);
			// Only RKME keyboards carry the local flag for the StartStop LED.
			if (keyboard.Device.Type == EDeviceType.RKME) {
				keyboardConfig.LedStartStopIsLocal = GetLocalLedState(keyboard, ELedType.StartStop);
			}
			keyboardConfig.LedBlockIsLocal = GetLocalLedState(keyboard, ELedType.Block);
			keyboardConfig.LedAutoOffIsLocal = GetLocalLedState(keyboard, ELedType.AutoOff);
			// A panel gets ShowMsg "1" when the power LED lists a device whose address string
			// equals the root device's address.
			rootDevices.ForEach(item =>
				keyboardConfig.Panels.Add(new XmlPanel(item.Address, item.SerialNumber, item.DeviceType.Mode,
				item.TextForLoading) {
					ShowMsg = powerLed.Devices.Any(i => item.Address.ToString() == i.Address) ? "1" : "0"
				}));
			keyboardConfig.AddPublicLeds(keyboard, manager);
			keyboardConfig.AddLeds(keyboard);
			keyboardConfig.AddKeys(keyboard);
			keyboardConfig.AddSections(keyboard);
			keyboardConfig.AddIButtons(keyboard);
			// Only RKC and RKPlus keyboards get the packed LED and key states in AuxDate.
			if (keyboard.Device.Type is EDeviceType.RKC or EDeviceType.RKPlus) {
				keyboardConfig.AddAuxDate(keyboard);
			}
			return keyboardConfig;
		}
		private static void AddAuxDate(this KeyboardConfig keyboardConfig, Keyboard keyboard) {
			keyboard.Leds.ForEach(item => {
				if (item.Mode == null) {
					return;
				}
				// The AuxDataValueAttribute is read from the enum member named by the mode; a mode
				// that resolves to no field writes nothing, leaving that slot unchanged.
				var auxDataValueAttribute =
					item.Mode.GetType().GetField(item.Mode.ToString()!)?.GetCustomAttributes(typeof(AuxDataValueAttribute), false)
							.First() as AuxDataValueAttribute;
				if (auxDataValueAttribute is not null) {
					// LED address 1 maps to slot 0, so LEDs fill the slots from the start of the
					// buffer.
					WriteState(keyboardConfig.AuxDate, item.Address - 1, auxDataValueAttribute.Value);
				}
			});
			// Key slots follow the LED slots: key 1 goes to slot 32 (byte 8), or slot 44 (byte 11)
			// on RKPlus.
			var firstKeyIndex = keyboard.Device.Type == EDeviceType.RKPlus ? 44 : 32;
			keyboard.Keys.ForEach(item => {
				if (item.Action == null) {
					return;
				}
				var auxDataValueAttribute =
					item.Action.GetType().GetField(item.Action.ToString())?.GetCustomAttributes(typeof(AuxDataValueAttribute), false)
							.First() as AuxDataValueAttribute;
				if (auxDataValueAttribute is not null) {
					WriteState(keyboardConfig.AuxDate, firstKeyIndex + item.Address - 1, auxDataValueAttribute.Value);
				}
			});
		}
		/// <summary>
		/// Each byte holds four 2-bit slots, lowest bits first; slot 5 gives byte 1 and shift 2, so
		/// bits 2 and 3 of byte 1 are cleared and then set from state. The state must fit in two
		/// bits, or it spills into the next slot, and slots from 240 on reach the date and password
		/// bytes.
		/// </summary>
		private static void WriteState(IList<byte> buffer, int i, byte state) {
			var arrInd = i >> 2;
			var shift = (i & 3) << 1;
			buffer[arrInd] &= (byte)~(3 << shift);
			buffer[arrInd] |= (byte)(state << shift);
		}
		/// <summary>
		/// Adds one XmlPublicLed per public LED, then ensures a StartStop entry exists.
		/// </summary>
		private static void AddPublicLeds(this KeyboardConfig keyboardConfig, Keyboard keyboard, IRepositoryManager manager) {
			keyboard.PublicLeds.ForEach(item => {
				var device = string.Empty;
				if (item.Devices.Any()) {
					if (item.Type == ELedType.Power) {
						// For the power LED, the space-separated list holds the addresses of
						// active PowerSupply or PowerSupplyPlus children of each non-root listed
						// device. A device not found in manager.AllDevices contributes nothing.
						device = string.Join(" ", item.Devices.Where(n => !n.Device.DeviceType.IsRootDevice)
							.SelectMany(dev => {
								var firstOrDefault = manager.AllDevices
									.FirstOrDefault(it => it.AddressString == dev.AddressString);
								return (firstOrDefault == null ? null : firstOrDefault.Children
									.Where(it => it is { State: true, Type: EDeviceType.PowerSupply or EDeviceType.PowerSupplyPlus })
									.Select(it => it.AddressString)) ?? [];
							}
							));
					}
					else {
						device = string.Join(" ", item.Devices.Select(dev => dev.AddressString));
					}
				}
				// For these fault-related types Use follows FailType (anything but Disable means
				// "1"), while the rest take the stored Use flag.
				keyboardConfig.PublicLeds.Add(
					item.Type is ELedType.Fire or ELedType.Bad or ELedType.Start or ELedType.AutoOff or ELedType.Block or ELedType.StartStop
						? new XmlPublicLed {
							Type = item.Type,
							Sound = item.Sound ? "1" : "0",
							Use = item.FailType != EFailType.Disable ? "1" : "0",
							Device = device
						}
						: new XmlPublicLed {
							Type = item.Type,
							Sound = item.Sound ? "1" : "0",
							Use = item.Use ? "1" : "0",
							Device = device
						});
			});
			// When the keyboard has no StartStop public LED, a disabled, silent placeholder is
			// added so the entry is always present.
			if (keyboardConfig.PublicLeds.FirstOrDefault(item => item.Type == ELedType.StartStop) == null) {
				keyboardConfig.PublicLeds.Add(new XmlPublicLed {
					Type = ELedType.StartStop,
					Sound = "0",
					Use = "0"
				});
			}
		}
		private static void AddLeds(this KeyboardConfig keyboardConfig, Keyboard keyboard) {
			keyboard.Leds.ForEach(item => {
				// LEDs whose mode and colour give no mode string are left out of the config.
				if (!string.IsNullOrEmpty(ELedModConverter.GetModeString(item.Mode, item.LedColor))) {
					var list = keyboardConfig.Leds;
					var xmlLed = new XmlLed {
						Id = item.Address,
						Mode = ELedModConverter.GetModeString(item.Mode, item.LedColor),
						Sound = item.Sound ? "1" : "0"
					};
					// Device elements keep only devices whose State is set, zones are taken as
					// they are, and any other switch kind gives an empty list.
					xmlLed.Elements = item.ESwitchElement switch {
						ESwitchElement.Devices => item.DeviceLogicalElements.Where(i => i.Device.State)
							.Select(i => i.AddressString).ToArray(),
						ESwitchElement.Zones => item.ZoneLogicalElements.Select(i => i.AddressString).ToArray(),
						_ => new List<string>().ToArray(),
					};
					list.Add(xmlLed);
				}
			});
		}
		private static void AddKeys(this KeyboardConfig keyboardConfig, Keyboard keyboard) {
			keyboard.Keys.ForEach(item => {
				var actionString = EKeyActionConverter.GetActionString(item.Action);
				// A key is skipped only when it is Unused and has no action, so an Unused key that
				// has an action is still written.
				if (item.Type == EKeyType.Unused && string.IsNullOrEmpty(actionString)) {
					return;
				}
				var list = keyboardConfig.Keys;
				var xmlKey = new XmlKey {
					Id = item.Address,
					Type = item.Type,
					Access = EKeyAccessConverter.GetActionString(item.Access),
					Action = actionString
				};
				xmlKey.Elements = item.ESwitchElement switch {
					ESwitchElement.Devices => item.DeviceLogicalElements.Where(i => i.Device.State)
						.Select(i => i.AddressString).ToArray(),
					ESwitchElement.Zones => item.ZoneLogicalElements.Select(i => i.AddressString).ToArray(),
					_ => new List<string>().ToArray(),
				};
				list.Add(xmlKey);
				// Buttons are merged by code: the first key carrying a code sets its action and
				// elements, and later keys with the same code only add their enable string.
				item.AccessKeys.ForEach(it => {
					var xmlButton = keyboardConfig.Buttons.FirstOrDefault(i => i.Code == it.Code);
					if (xmlButton == null) {
						var button = new XmlButton() {
							Code = it.Code,
							Action = EAccessKeyActionConverter.GetActionString(it.Action),
							Elements = it.ESwitchElement switch {
								ESwitchElement.Devices => it.DeviceLogicalElements.Where(i => i.Device.State)
									.Select(i => i.AddressString).ToArray(),
								ESwitchElement.Zones => it.ZoneLogicalElements.Select(i => i.AddressString).ToArray(),
								_ => new List<string>().ToArray(),
							},
							Enable = [EKeyTypeConverter.GetTypeString(item.Type, item.Address, keyboard.Device.Type)]
						};
						keyboardConfig.Buttons.Add(button);
					}
					else {
						xmlButton.Enable.Add(EKeyTypeConverter.GetTypeString(item.Type, item.Address, keyboard.Device.Type));
					}
				});
			});
		}
		/// <summary>
		/// Fire zones are copied as they are, while leakage, door and done-ok devices keep only
		/// those whose State is set.
		/// </summary>
		private static void AddSections(this KeyboardConfig keyboardConfig, Keyboard keyboard) {
			keyboard.Sections.ForEach(item => {
				keyboardConfig.Sections.Add(new XmlSection() {
					Id = item.Address.ToString(),
					Zone = item.Zone?.AddressString ?? string.Empty,
					FireZone = item.FireZones.Select(i => i.AddressString).ToList(),
					LeakageDevice = item.LeakageDevices.Where(i => i.State).Select(i => i.AddressString).ToList(),
					DoorDevice = item.DoorDevices.Where(i => i.State).Select(i => i.AddressString).ToList(),
					DoneOkDevice = item.DoneOkDevices.Where(i => i.State).Select(i => i.AddressString).ToList(),
					LeakageSound = item.LeakageSound ? "1" : "0"
				});
			});
		}
		/// <summary>
		/// Unlike AddKeys, this takes device elements without the State filter and appends every
		/// keyboard-level access key without merging it by code.
		/// </summary>
		private static void AddIButtons(this LineRootConfig keyboardConfig, Keyboard keyboard) {
			keyboard.AccessKeys.ForEach(item => {
				var xmlButton = new XmlButton {
					Code = item.Code,
					Action = EAccessKeyActionConverter.GetActionString(item.Action),
					Elements = item.ESwitchElement switch {
						ESwitchElement.Devices => item.DeviceLogicalElements.Select(i => i.AddressString).ToArray(),
						ESwitchElement.Zones => item.ZoneLogicalElements.Select(i => i.AddressString).ToArray(),
						_ => new List<string>().ToArray(),
					}
				};
				keyboardConfig.Buttons.Add(xmlButton);
			});
		}
		/// <summary>
		/// Returns "1" when the public LED of the given type has FailType General, and "0"
		/// otherwise.
		/// </summary>
		private static string GetLocalLedState(Keyboard keyboard, ELedType ledType) {
			return keyboard.PublicLeds.Single(item => item.Type == ledType).FailType == EFailType.General ? "1" : "0";
		}
	}
}
