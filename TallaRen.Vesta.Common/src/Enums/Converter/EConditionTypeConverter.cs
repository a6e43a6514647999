/*
 * Converts between EConditionType values and pairs of condition text and state text, in both
 * directions. GetEConditionTypeString builds the pair from an enum value, an inverse flag and an
 * isLocal flag. GetEConditionTypeEnum parses a pair back into the enum value, an EConditionElement
 * category and the inverse flag. The two methods share only the private string constants, so each
 * text is written once and an edit to it changes both directions together. Unknown enum values
 * make the forward method throw, while unknown text makes the reverse method return a null
 * condition.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

/// <summary>
/// The class has no state: every member is a compile-time constant or a static method that reads
/// only its arguments. Nothing needs initialising and the methods can be called in any order.
/// </summary>
public static class EConditionTypeConverter
{
	/// <summary>
	/// These must stay const, because the switch arms in GetEConditionTypeEnum use them as constant
	/// patterns, which only accept compile-time constants. String matching there is ordinal and
	/// case-sensitive, so "If_ldev_state" would not match and would fall to the default arm. The
	/// Ldev texts are produced when isLocal is true and the Edev texts when it is false.
	/// </summary>
	private const string IfLdevState = "if_ldev_state";
	private const string IfEdevState = "if_edev_state";
	/// <summary>
	/// Not-state texts decode with Inverse true, except when the state is no_answer. For example,
	/// ("if_edev_not_state", "no_answer") decodes as IfDeviceConnect with Inverse false, which
	/// mirrors how the forward method encodes IfDeviceConnect.
	/// </summary>
	private const string IfLdevNotState = "if_ldev_not_state";
	private const string IfEdevNotState = "if_edev_not_state";
	/// <summary>
	/// The active texts map to IfDeviceAlarm, and the fail texts below map to IfDeviceInternalErr.
	/// Both are sent with an empty state, and the parser never reads stateString for them, so any
	/// state passed alongside is ignored.
	/// </summary>
	private const string IfLdevActive = "if_ldev_active";
	private const string IfEdevActive = "if_edev_active";
	private const string IfLdevNotActive = "if_ldev_not_active";
	private const string IfEdevNotActive = "if_edev_not_active";
	private const string IfLdevFail = "if_ldev_fail";
	private const string IfEdevFail = "if_edev_fail";
	private const string IfLdevNotFail = "if_ldev_not_fail";
	private const string IfEdevNotFail = "if_edev_not_fail";
	/// <summary>
	/// Reset, stop-sound and stop-smoke texts have no isLocal variants. Only inverse picks between
	/// the plain text and the Not text, and all of them decode with the Panel element.
	/// </summary>
	private const string IfResetAll = "if_reset_all";
	private const string IfNotResetAll = "if_not_reset_all";
	/// <summary>
	/// Every panel condition shares these two condition texts. The specific panel condition is
	/// carried entirely in the state text, so adding a panel member means adding a state constant
	/// and an arm in both the inverse and non-inverse panel switches.
	/// </summary>
	private const string IfPanelState = "if_panel_state";
	private const string IfPanelNotState = "if_panel_not_state";
	private const string IfStopSound = "if_stop_sound";
	private const string IfNotStopSound = "if_not_stop_sound";
	private const string IfStopSmoke = "if_stop_smoke";
	private const string IfNotStopSmoke = "if_not_stop_smoke";
	/// <summary>
	/// IfRayActive and IfGroupActive both encode to these zone active texts. The parser maps the
	/// texts back to IfRayActive with the Ray element.
	/// </summary>
	private const string IfLzoneActive = "if_lzone_active";
	private const string IfEzoneActive = "if_ezone_active";
	private const string IfLzoneNotActive = "if_lzone_not_active";
	private const string IfEzoneNotActive = "if_ezone_not_active";
	/// <summary>
	/// The zone fail texts map to IfZoneFail with the Ray element, and inverse selects the Not form
	/// exactly as it does for the device fail texts.
	/// </summary>
	private const string IfLzoneFail = "if_lzone_fail";
	private const string IfEzoneFail = "if_ezone_fail";
	private const string IfLzoneNotFail = "if_lzone_not_fail";
	private const string IfEzoneNotFail = "if_ezone_not_fail";
	/// <summary>
	/// The zone state texts are the only condition texts whose decoded element depends on the
	/// state. The state decides between Ray, Group and OnOff, while the condition text only fixes
	/// the enum family and Inverse.
	/// </summary>
	private const string IfLzoneState = "if_lzone_state";
	private const string IfEzoneState = "if_ezone_state";
	private const string IfLzoneNotState = "if_lzone_not_state";
	private const string IfEzoneNotState = "if_ezone_not_state";
	/// <summary>
	/// The flag texts and the timer on/off texts have no Not form. IfGFlagSet and IfGFlagClr are
	/// separate enum members rather than an inverse pair, so inverse has no effect on them.
	/// </summary>
	private const string IfGflagSet = "if_gflag_set";
	private const string IfGflagClr = "if_gflag_clr";
	private const string IfLflagSet = "if_lflag_set";
	private const string IfLflagClr = "if_lflag_clr";
	private const string IfTimerOn = "if_timer_on";
	private const string IfTimerOff = "if_timer_off";
	/// <summary>
	/// IfTimerJustOff is the only timer member with a negated text, so it is the only one whose
	/// Inverse survives an encode and decode round trip.
	/// </summary>
	private const string IfTimerJustOff = "if_timer_just_off";
	private const string IfTimerNotJustOff = "if_timer_not_just_off";
	/// <summary>
	/// State texts start here. no_answer, ok, activated, initing, blocked, auto_off and
	/// start_stoped are each used by more than one condition family, so the parser relies on the
	/// condition text to decide which enum member a shared state means.
	/// </summary>
	private const string NoAnswer = "no_answer";
	private const string Ok = "ok";
	private const string Activated = "activated";
	private const string BadNet = "bad_net";
	private const string BadNetKz = "bad_net_kz";
	private const string BadNetBrk = "bad_net_brk";
	/// <summary>
	/// initing is accepted under device, panel and zone condition texts. It decodes to
	/// IfDeviceIniting, IfPanelIniting or IfZoneStateIniting depending on the condition text.
	/// </summary>
	private const string Initing = "initing";
	private const string Blocked = "blocked";
	private const string Fail = "fail";
	/// <summary>
	/// The states from here to rs_loop_fail appear only under the panel condition texts. Paired
	/// with a device or zone condition text, they decode to a null condition.
	/// </summary>
	private const string Short1 = "short_1";
	private const string Short2 = "short_2";
	private const string Break = "break";
	private const string Leakage = "leakage";
	private const string Rs1Fail = "rs1_fail";
	private const string Rs2Fail = "rs2_fail";
	private const string Power1Fail = "power1_fail";
	private const string Power2Fail = "power2_fail";
	private const string RsLoopFail = "rs_loop_fail";
	/// <summary>
	/// The panel uses "block" while device and zone states use "blocked". These are distinct texts,
	/// so ("if_panel_state", "blocked") matches no panel arm and decodes to null.
	/// </summary>
	private const string Block = "block";
	private const string Fire = "fire";
	private const string Atten = "atten";
	private const string Start = "start";
	/// <summary>
	/// auto_off is shared by panel and zone. Under a zone condition text it decodes with the Group
	/// element, and under a panel text with Panel.
	/// </summary>
	private const string AutoOff = "auto_off";
	private const string StartStoped = "start_stoped";
	/// <summary>
	/// alarm, auto_on, attention, start_prepare, start_pause, start_not_germ and passive appear
	/// only under zone state texts.
	/// </summary>
	private const string Alarm = "alarm";
	private const string AutoOn = "auto_on";
	private const string Attention = "attention";
	private const string StartPrepare = "start_prepare";
	private const string StartPause = "start_pause";
	private const string StartNotGerm = "start_not_germ";
	private const string Passive = "passive";

	/// <summary>
	/// Builds the (Condition, State) pair for one enum value. inverse selects the negated condition
	/// text, and isLocal selects between the Ldev/Lzone and Edev/Ezone texts. isLocal only matters
	/// for device and zone members. inverse is ignored for the flag members and for IfTimerOn and
	/// IfTimerOff. Members that need no state return string.Empty as State. Example:
	/// IfZoneStateAlarm with inverse false and isLocal false gives ("if_ezone_state", "alarm").
	/// </summary>
	public static (string Condition, string State) GetEConditionTypeString(EConditionType condition, bool inverse, bool isLocal)
	{
		// IfDeviceConnect is the only arm whose negation runs the other way. Without inverse it
		// yields the not-state text with no_answer, so isLocal true gives ("if_ldev_not_state",
		// "no_answer"). With inverse it yields the plain state text. Any value with no arm,
		// including an integer cast outside the enum, raises ArgumentOutOfRangeException naming
		// condition and carrying the value.
		return condition switch
		{
			EConditionType.IfDeviceConnect => (inverse ? (isLocal ? IfLdevState : IfEdevState) : (isLocal ? IfLdevNotState : IfEdevNotState), NoAnswer),
			EConditionType.IfDeviceStateOk => (inverse ? (isLocal ? IfLdevNotState : IfEdevNotState) : (isLocal ? IfLdevState : IfEdevState), Ok),
			EConditionType.IfDeviceAlarm => (inverse ? (isLocal ? IfLdevNotActive : IfEdevNotActive) : (isLocal ? IfLdevActive : IfEdevActive), string.Empty),
			EConditionType.IfDeviceActive => (inverse ? (isLocal ? IfLdevNotState : IfEdevNotState) : (isLocal ? IfLdevState : IfEdevState), Activated),
			EConditionType.IfDeviceInternalErr => (inverse ? (isLocal ? IfLdevNotFail : IfEdevNotFail) : (isLocal ? IfLdevFail : IfEdevFail), string.Empty),
			EConditionType.IfDeviceBadNet => (inverse ? (isLocal ? IfLdevNotState : IfEdevNotState) : (isLocal ? IfLdevState : IfEdevState), BadNet),
			EConditionType.IfDeviceBadNetKz => (inverse ? (isLocal ? IfLdevNotState : IfEdevNotState) : (isLocal ? IfLdevState : IfEdevState), BadNetKz),
			EConditionType.IfDeviceBadNetBrk => (inverse ? (isLocal ? IfLdevNotState : IfEdevNotState) : (isLocal ? IfLdevState : IfEdevState), BadNetBrk),
			EConditionType.IfDeviceIniting => (inverse ? (isLocal ? IfLdevNotState : IfEdevNotState) : (isLocal ? IfLdevState : IfEdevState), Initing),
			EConditionType.IfDeviceBlocked => (inverse ? (isLocal ? IfLdevNotState : IfEdevNotState) : (isLocal ? IfLdevState : IfEdevState), Blocked),
			EConditionType.IfResetAll => (inverse ? IfNotResetAll : IfResetAll, string.Empty),
			EConditionType.IfPanelNoAnswer => (inverse ? IfPanelNotState : IfPanelState, NoAnswer),
			EConditionType.IfPanelFail => (inverse ? IfPanelNotState : IfPanelState, Fail),
			EConditionType.IfPanelShort1 => (inverse ? IfPanelNotState : IfPanelState, Short1),
			EConditionType.IfPanelShort2 => (inverse ? IfPanelNotState : IfPanelState, Short2),
			EConditionType.IfPanelBreak => (inverse ? IfPanelNotState : IfPanelState, Break),
			EConditionType.IfPanelLeakage => (inverse ? IfPanelNotState : IfPanelState, Leakage),
			EConditionType.IfPanelRS1Fail => (inverse ? IfPanelNotState : IfPanelState, Rs1Fail),
			EConditionType.IfPanelRS2Fail => (inverse ? IfPanelNotState : IfPanelState, Rs2Fail),
			EConditionType.IfPanelPower1Fail => (inverse ? IfPanelNotState : IfPanelState, Power1Fail),
			EConditionType.IfPanelPower2Fail => (inverse ? IfPanelNotState : IfPanelState, Power2Fail),
			EConditionType.IfPanelRSLoopFail => (inverse ? IfPanelNotState : IfPanelState, RsLoopFail),
			EConditionType.IfPanelIniting => (inverse ? IfPanelNotState : IfPanelState, Initing),
			EConditionType.IfPanelBlock => (inverse ? IfPanelNotState : IfPanelState, Block),
			EConditionType.IfPanelFire => (inverse ? IfPanelNotState : IfPanelState, Fire),
			EConditionType.IfPanelAtten => (inverse ? IfPanelNotState : IfPanelState, Atten),
			EConditionType.IfPanelStart => (inverse ? IfPanelNotState : IfPanelState, Start),
			EConditionType.IfPanelAutoOff => (inverse ? IfPanelNotState : IfPanelState, AutoOff),
			EConditionType.IfPanelStartStoped => (inverse ? IfPanelNotState : IfPanelState, StartStoped),
			EConditionType.IfStopSound => (inverse ? IfNotStopSound : IfStopSound, string.Empty),
			EConditionType.IfStopSmoke => (inverse ? IfNotStopSmoke : IfStopSmoke, string.Empty),
			EConditionType.IfRayActive => (inverse ? (isLocal ? IfLzoneNotActive : IfEzoneNotActive) : (isLocal ? IfLzoneActive : IfEzoneActive), string.Empty),
			EConditionType.IfGroupActive => (inverse ? (isLocal ? IfLzoneNotActive : IfEzoneNotActive) : (isLocal ? IfLzoneActive : IfEzoneActive), string.Empty),
			EConditionType.IfZoneFail => (inverse ? (isLocal ? IfLzoneNotFail : IfEzoneNotFail) : (isLocal ? IfLzoneFail : IfEzoneFail), string.Empty),
			EConditionType.IfZoneStateOk => (inverse ? (isLocal ? IfLzoneNotState : IfEzoneNotState) : (isLocal ? IfLzoneState : IfEzoneState), Ok),
			EConditionType.IfZoneStateAlarm => (inverse ? (isLocal ? IfLzoneNotState : IfEzoneNotState) : (isLocal ? IfLzoneState : IfEzoneState), Alarm),
			EConditionType.IfZoneStateIniting => (inverse ? (isLocal ? IfLzoneNotState : IfEzoneNotState) : (isLocal ? IfLzoneState : IfEzoneState), Initing),
			EConditionType.IfZoneStateBlocked => (inverse ? (isLocal ? IfLzoneNotState : IfEzoneNotState) : (isLocal ? IfLzoneState : IfEzoneState), Blocked),
			EConditionType.IfZoneStateAutoOff => (inverse ? (isLocal ? IfLzoneNotState : IfEzoneNotState) : (isLocal ? IfLzoneState : IfEzoneState), AutoOff),
			EConditionType.IfZoneStateAutoOn => (inverse ? (isLocal ? IfLzoneNotState : IfEzoneNotState) : (isLocal ? IfLzoneState : IfEzoneState), AutoOn),
			EConditionType.IfZoneStateAttention => (inverse ? (isLocal ? IfLzoneNotState : IfEzoneNotState) : (isLocal ? IfLzoneState : IfEzoneState), Attention),
			EConditionType.IfZoneStateStartPrepare => (inverse ? (isLocal ? IfLzoneNotState : IfEzoneNotState) : (isLocal ? IfLzoneState : IfEzoneState), StartPrepare),
			EConditionType.IfZoneStateStartPause => (inverse ? (isLocal ? IfLzoneNotState : IfEzoneNotState) : (isLocal ? IfLzoneState : IfEzoneState), StartPause),
			EConditionType.IfZoneStateStartStoped => (inverse ? (isLocal ? IfLzoneNotState : IfEzoneNotState) : (isLocal ? IfLzoneState : IfEzoneState), StartStoped),
			EConditionType.IfZoneStateStartNotGerm => (inverse ? (isLocal ? IfLzoneNotState : IfEzoneNotState) : (isLocal ? IfLzoneState : IfEzoneState), StartNotGerm),
			EConditionType.IfZoneStateActivated => (inverse ? (isLocal ? IfLzoneNotState : IfEzoneNotState) : (isLocal ? IfLzoneState : IfEzoneState), Activated),
			EConditionType.IfZoneStatePassive => (inverse ? (isLocal ? IfLzoneNotState : IfEzoneNotState) : (isLocal ? IfLzoneState : IfEzoneState), Passive),
			EConditionType.IfGFlagSet => (IfGflagSet, string.Empty),
			EConditionType.IfGFlagClr => (IfGflagClr, string.Empty),
			EConditionType.IfLFlagSet => (IfLflagSet, string.Empty),
			EConditionType.IfLFlagClr => (IfLflagClr, string.Empty),
			EConditionType.IfTimerOn => (IfTimerOn, string.Empty),
			EConditionType.IfTimerOff => (IfTimerOff, string.Empty),
			EConditionType.IfTimerJustOff => (inverse ? IfTimerNotJustOff : IfTimerJustOff, string.Empty),
			_ => throw new ArgumentOutOfRangeException(nameof(condition), condition, null)
		};
	}

	/// <summary>
	/// Parses a condition text and a state text into the enum value, its EConditionElement and the
	/// inverse flag. The condition text is matched first. For the state-family texts, the state
	/// text then selects the member; for every other condition text, stateString is never read.
	/// Ldev and Edev texts, like Lzone and Ezone texts, decode identically, so the isLocal choice
	/// is not recovered. Example: ("if_lzone_not_state", "start_pause") gives
	/// (IfZoneStateStartPause, Group, true).
	/// </summary>
	public static (EConditionType? Condition, EConditionElement Element, bool Inverse) GetEConditionTypeEnum(string conditionString, string stateString)
	{
		// Any pair without an arm yields (null, Device, false) instead of throwing, so callers
		// must test Condition for null. That covers an unknown condition text, an unknown state
		// under a state-family text, and a null string, which no constant pattern matches. For
		// zone states, ok, alarm, initing and blocked give Ray; the auto, attention and start
		// states give Group; activated and passive give OnOff. Flag and timer on/off texts always
		// decode with Inverse false.
		return conditionString switch
		{
			IfLdevState => stateString switch
			{
				NoAnswer => (EConditionType.IfDeviceConnect, EConditionElement.Device, true),
				Ok => (EConditionType.IfDeviceStateOk, EConditionElement.Device, false),
				Activated => (EConditionType.IfDeviceActive, EConditionElement.Device, false),
				BadNet => (EConditionType.IfDeviceBadNet, EConditionElement.Device, false),
				BadNetKz => (EConditionType.IfDeviceBadNetKz, EConditionElement.Device, false),
				BadNetBrk => (EConditionType.IfDeviceBadNetBrk, EConditionElement.Device, false),
				Initing => (EConditionType.IfDeviceIniting, EConditionElement.Device, false),
				Blocked => (EConditionType.IfDeviceBlocked, EConditionElement.Device, false),
				_ => (null, EConditionElement.Device, false),
			},
			IfEdevState => stateString switch
			{
				NoAnswer => (EConditionType.IfDeviceConnect, EConditionElement.Device, true),
				Ok => (EConditionType.IfDeviceStateOk, EConditionElement.Device, false),
				Activated => (EConditionType.IfDeviceActive, EConditionElement.Device, false),
				BadNet => (EConditionType.IfDeviceBadNet, EConditionElement.Device, false),
				BadNetKz => (EConditionType.IfDeviceBadNetKz, EConditionElement.Device, false),
				BadNetBrk => (EConditionType.IfDeviceBadNetBrk, EConditionElement.Device, false),
				Initing => (EConditionType.IfDeviceIniting, EConditionElement.Device, false),
				Blocked => (EConditionType.IfDeviceBlocked, EConditionElement.Device, false),
				_ => (null, EConditionElement.Device, false),
			},
			IfLdevNotState => stateString switch
			{
				NoAnswer => (EConditionType.IfDeviceConnect, EConditionElement.Device, false),
				Ok => (EConditionType.IfDeviceStateOk, EConditionElement.Device, true),
				Activated => (EConditionType.IfDeviceActive, EConditionElement.Device, true),
				BadNet => (EConditionType.IfDeviceBadNet, EConditionElement.Device, true),
				BadNetKz => (EConditionType.IfDeviceBadNetKz, EConditionElement.Device, true),
				BadNetBrk => (EConditionType.IfDeviceBadNetBrk, EConditionElement.Device, true),
				Initing => (EConditionType.IfDeviceIniting, EConditionElement.Device, true),
				Blocked => (EConditionType.IfDeviceBlocked, EConditionElement.Device, true),
				_ => (null, EConditionElement.Device, false),
			},
			IfEdevNotState => stateString switch
			{
				NoAnswer => (EConditionType.IfDeviceConnect, EConditionElement.Device, false),
				Ok => (EConditionType.IfDeviceStateOk, EConditionElement.Device, true),
				Activated => (EConditionType.IfDeviceActive, EConditionElement.Device, true),
				BadNet => (EConditionType.IfDeviceBadNet, EConditionElement.Device, true),
				BadNetKz => (EConditionType.IfDeviceBadNetKz, EConditionElement.Device, true),
				BadNetBrk => (EConditionType.IfDeviceBadNetBrk, EConditionElement.Device, true),
				Initing => (EConditionType.IfDeviceIniting, EConditionElement.Device, true),
				Blocked => (EConditionType.IfDeviceBlocked, EConditionElement.Device, true),
				_ => (null, EConditionElement.Device, false),
			},
			IfPanelState => stateString switch
			{
				NoAnswer => (EConditionType.IfPanelNoAnswer, EConditionElement.Panel, false),
				Fail => (EConditionType.IfPanelFail, EConditionElement.Panel, false),
				Short1 => (EConditionType.IfPanelShort1, EConditionElement.Panel, false),
				Short2 => (EConditionType.IfPanelShort2, EConditionElement.Panel, false),
				Break => (EConditionType.IfPanelBreak, EConditionElement.Panel, false),
				Leakage => (EConditionType.IfPanelLeakage, EConditionElement.Panel, false),
				Rs1Fail => (EConditionType.IfPanelRS1Fail, EConditionElement.Panel, false),
				Rs2Fail => (EConditionType.IfPanelRS2Fail, EConditionElement.Panel, false),
				Power1Fail => (EConditionType.IfPanelPower1Fail, EConditionElement.Panel, false),
				Power2Fail => (EConditionType.IfPanelPower2Fail, EConditionElement.Panel, false),
				RsLoopFail => (EConditionType.IfPanelRSLoopFail, EConditionElement.Panel, false),
				Initing => (EConditionType.IfPanelIniting, EConditionElement.Panel, false),
				Block => (EConditionType.IfPanelBlock, EConditionElement.Panel, false),
				Fire => (EConditionType.IfPanelFire, EConditionElement.Panel, false),
				Atten => (EConditionType.IfPanelAtten, EConditionElement.Panel, false),
				Start => (EConditionType.IfPanelStart, EConditionElement.Panel, false),
				AutoOff => (EConditionType.IfPanelAutoOff, EConditionElement.Panel, false),
				StartStoped => (EConditionType.IfPanelStartStoped, EConditionElement.Panel, false),
				_ => (null, EConditionElement.Device, false),
			},
			IfPanelNotState => stateString switch
			{
				NoAnswer => (EConditionType.IfPanelNoAnswer, EConditionElement.Panel, true),
				Fail => (EConditionType.IfPanelFail, EConditionElement.Panel, true),
				Short1 => (EConditionType.IfPanelShort1, EConditionElement.Panel, true),
				Short2 => (EConditionType.IfPanelShort2, EConditionElement.Panel, true),
				Break => (EConditionType.IfPanelBreak, EConditionElement.Panel, true),
				Leakage => (EConditionType.IfPanelLeakage, EConditionElement.Panel, true),
				Rs1Fail => (EConditionType.IfPanelRS1Fail, EConditionElement.Panel, true),
				Rs2Fail => (EConditionType.IfPanelRS2Fail, EConditionElement.Panel, true),
				Power1Fail => (EConditionType.IfPanelPower1Fail, EConditionElement.Panel, true),
				Power2Fail => (EConditionType.IfPanelPower2Fail, EConditionElement.Panel, true),
				RsLoopFail => (EConditionType.IfPanelRSLoopFail, EConditionElement.Panel, true),
				Initing => (EConditionType.IfPanelIniting, EConditionElement.Panel, true),
				Block => (EConditionType.IfPanelBlock, EConditionElement.Panel, true),
				Fire => (EConditionType.IfPanelFire, EConditionElement.Panel, true),
				Atten => (EConditionType.IfPanelAtten, EConditionElement.Panel, true),
				Start => (EConditionType.IfPanelStart, EConditionElement.Panel, true),
				AutoOff => (EConditionType.IfPanelAutoOff, EConditionElement.Panel, true),
				StartStoped => (EConditionType.IfPanelStartStoped, EConditionElement.Panel, true),
				_ => (null, EConditionElement.Device, false),
			},
			IfLzoneState => stateString switch
			{
				Ok => (EConditionType.IfZoneStateOk, EConditionElement.Ray, false),
				Alarm => (EConditionType.IfZoneStateAlarm, EConditionElement.Ray, false),
				Initing => (EConditionType.IfZoneStateIniting, EConditionElement.Ray, false),
				Blocked => (EConditionType.IfZoneStateBlocked, EConditionElement.Ray, false),
				AutoOff => (EConditionType.IfZoneStateAutoOff, EConditionElement.Group, false),
				AutoOn => (EConditionType.IfZoneStateAutoOn, EConditionElement.Group, false),
				Attention => (EConditionType.IfZoneStateAttention, EConditionElement.Group, false),
				StartPrepare => (EConditionType.IfZoneStateStartPrepare, EConditionElement.Group, false),
				StartPause => (EConditionType.IfZoneStateStartPause, EConditionElement.Group, false),
				StartStoped => (EConditionType.IfZoneStateStartStoped, EConditionElement.Group, false),
				StartNotGerm => (EConditionType.IfZoneStateStartNotGerm, EConditionElement.Group, false),
				Activated => (EConditionType.IfZoneStateActivated, EConditionElement.OnOff, false),
				Passive => (EConditionType.IfZoneStatePassive, EConditionElement.OnOff, false),
				_ => (null, EConditionElement.Device, false),
			},
			IfEzoneState => stateString switch
			{
				Ok => (EConditionType.IfZoneStateOk, EConditionElement.Ray, false),
				Alarm => (EConditionType.IfZoneStateAlarm, EConditionElement.Ray, false),
				Initing => (EConditionType.IfZoneStateIniting, EConditionElement.Ray, false),
				Blocked => (EConditionType.IfZoneStateBlocked, EConditionElement.Ray, false),
				AutoOff => (EConditionType.IfZoneStateAutoOff, EConditionElement.Group, false),
				AutoOn => (EConditionType.IfZoneStateAutoOn, EConditionElement.Group, false),
				Attention => (EConditionType.IfZoneStateAttention, EConditionElement.Group, false),
				StartPrepare => (EConditionType.IfZoneStateStartPrepare, EConditionElement.Group, false),
				StartPause => (EConditionType.IfZoneStateStartPause, EConditionElement.Group, false),
				StartStoped => (EConditionType.IfZoneStateStartStoped, EConditionElement.Group, false),
				StartNotGerm => (EConditionType.IfZoneStateStartNotGerm, EConditionElement.Group, false),
				Activated => (EConditionType.IfZoneStateActivated, EConditionElement.OnOff, false),
				Passive => (EConditionType.IfZoneStatePassive, EConditionElement.OnOff, false),
				_ => (null, EConditionElement.Device, false),
			},
			IfLzoneNotState => stateString switch
			{
				Ok => (EConditionType.IfZoneStateOk, EConditionElement.Ray, true),
				Alarm => (EConditionType.IfZoneStateAlarm, EConditionElement.Ray, true),
				Initing => (EConditionType.IfZoneStateIniting, EConditionElement.Ray, true),
				Blocked => (EConditionType.IfZoneStateBlocked, EConditionElement.Ray, true),
				AutoOff => (EConditionType.IfZoneStateAutoOff, EConditionElement.Group, true),
				AutoOn => (EConditionType.IfZoneStateAutoOn, EConditionElement.Group, true),
				Attention => (EConditionType.IfZoneStateAttention, EConditionElement.Group, true),
				StartPrepare => (EConditionType.IfZoneStateStartPrepare, EConditionElement.Group, true),
				StartPause => (EConditionType.IfZoneStateStartPause, EConditionElement.Group, true),
				StartStoped => (EConditionType.IfZoneStateStartStoped, EConditionElement.Group, true),
				StartNotGerm => (EConditionType.IfZoneStateStartNotGerm, EConditionElement.Group, true),
				Activated => (EConditionType.IfZoneStateActivated, EConditionElement.OnOff, true),
				Passive => (EConditionType.IfZoneStatePassive, EConditionElement.OnOff, true),
				_ => (null, EConditionElement.Device, false),
			},
			IfEzoneNotState => stateString switch
			{
				Ok => (EConditionType.IfZoneStateOk, EConditionElement.Ray, true),
				Alarm => (EConditionType.IfZoneStateAlarm, EConditionElement.Ray, true),
				Initing => (EConditionType.IfZoneStateIniting, EConditionElement.Ray, true),
				Blocked => (EConditionType.IfZoneStateBlocked, EConditionElement.Ray, true),
				AutoOff => (EConditionType.IfZoneStateAutoOff, EConditionElement.Group, true),
				AutoOn => (EConditionType.IfZoneStateAutoOn, EConditionElement.Group, true),
				Attention => (EConditionType.IfZoneStateAttention, EConditionElement.Group, true),
				StartPrepare => (EConditionType.IfZoneStateStartPrepare, EConditionElement.Group, true),
				StartPause => (EConditionType.IfZoneStateStartPause, EConditionElement.Group, true),
				StartStoped => (EConditionType.IfZoneStateStartStoped, EConditionElement.Group, true),
				StartNotGerm => (EConditionType.IfZoneStateStartNotGerm, EConditionElement.Group, true),
				Activated => (EConditionType.IfZoneStateActivated, EConditionElement.OnOff, true),
				Passive => (EConditionType.IfZoneStatePassive, EConditionElement.OnOff, true),
				_ => (null, EConditionElement.Device, false),
			},
			IfLdevActive => (EConditionType.IfDeviceAlarm, EConditionElement.Device, false),
			IfEdevActive => (EConditionType.IfDeviceAlarm, EConditionElement.Device, false),
			IfLdevNotActive => (EConditionType.IfDeviceAlarm, EConditionElement.Device, true),
			IfEdevNotActive => (EConditionType.IfDeviceAlarm, EConditionElement.Device, true),
			IfLdevFail => (EConditionType.IfDeviceInternalErr, EConditionElement.Device, false),
			IfEdevFail => (EConditionType.IfDeviceInternalErr, EConditionElement.Device, false),
			IfLdevNotFail => (EConditionType.IfDeviceInternalErr, EConditionElement.Device, true),
			IfEdevNotFail => (EConditionType.IfDeviceInternalErr, EConditionElement.Device, true),
			IfResetAll => (EConditionType.IfResetAll, EConditionElement.Panel, false),
			IfNotResetAll => (EConditionType.IfResetAll, EConditionElement.Panel, true),
			IfStopSound => (EConditionType.IfStopSound, EConditionElement.Panel, false),
			IfNotStopSound => (EConditionType.IfStopSound, EConditionElement.Panel, true),
			IfStopSmoke => (EConditionType.IfStopSmoke, EConditionElement.Panel, false),
			IfNotStopSmoke => (EConditionType.IfStopSmoke, EConditionElement.Panel, true),
			IfLzoneActive => (EConditionType.IfRayActive, EConditionElement.Ray, false),
			IfEzoneActive => (EConditionType.IfRayActive, EConditionElement.Ray, false),
			IfLzoneNotActive => (EConditionType.IfRayActive, EConditionElement.Ray, true),
			IfEzoneNotActive => (EConditionType.IfRayActive, EConditionElement.Ray, true),
			IfLzoneFail => (EConditionType.IfZoneFail, EConditionElement.Ray, false),
			IfEzoneFail => (EConditionType.IfZoneFail, EConditionElement.Ray, false),
			IfLzoneNotFail => (EConditionType.IfZoneFail, EConditionElement.Ray, true),
			IfEzoneNotFail => (EConditionType.IfZoneFail, EConditionElement.Ray, true),
			IfGflagSet => (EConditionType.IfGFlagSet, EConditionElement.GlobalTactic, false),
			IfGflagClr => (EConditionType.IfGFlagClr, EConditionElement.GlobalTactic, false),
			IfLflagSet => (EConditionType.IfLFlagSet, EConditionElement.ScriptFlag, false),
			IfLflagClr => (EConditionType.IfLFlagClr, EConditionElement.ScriptFlag, false),
			IfTimerOn => (EConditionType.IfTimerOn, EConditionElement.Timer, false),
			IfTimerOff => (EConditionType.IfTimerOff, EConditionElement.Timer, false),
			IfTimerJustOff => (EConditionType.IfTimerJustOff, EConditionElement.Timer, false),
			IfTimerNotJustOff => (EConditionType.IfTimerJustOff, EConditionElement.Timer, true),
			_ => (null, EConditionElement.Device, false),
		};
	}
}
