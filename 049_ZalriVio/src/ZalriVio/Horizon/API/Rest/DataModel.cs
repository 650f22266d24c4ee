/*
 * Declares the JSON shapes exchanged with a farms REST endpoint, serialized and deserialized with
 * Newtonsoft.Json. The POST / PUT region builds an outgoing body: FarmsActionObject at the root,
 * with Automated_farm_settings, Display_protocol_settings, Load_balancer_settings and
 * Session_settings nested inside it. The GET region holds read models, FarmMonitorData and
 * FarmInfo, which extend RestObject and map snake_case keys to PascalCase properties with
 * JsonProperty. The read and write sides use separate nested types, and this file has no
 * conversion between them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using HorizonRestProvider.HorizonObjectsData;

namespace ZalriVio.Horizon.API.Rest {

	#region POST / PUT 
	// object for POST or PUT request
	public class FarmsActionObject {
		/// <summary>
		/// Backing fields for the request body. These properties carry no JsonProperty attribute,
		/// so Newtonsoft uses the property names as the JSON keys. Renaming a property changes the
		/// key sent to the server.
		/// </summary>
		private string _access_group_id;
		private Automated_farm_settings _automated_farm_settings;
		private string _description;
		private string _display_name;
		private Display_protocol_settings _display_protocol_settings;
		private bool _enabled;
		private Load_balancer_settings _load_balancer_settings;
		private int _server_error_threshold;
		private Session_settings _session_settings;
		private bool _use_custom_script_for_load_balancing;

		public string access_group_id {
			get {
				return _access_group_id;
			}

			set {
				_access_group_id = value;
			}
		}

		/// <summary>
		/// Written as a nested JSON object under the key automated_farm_settings, using the
		/// Automated_farm_settings class below.
		/// </summary>
		public Automated_farm_settings automated_farm_settings {
			get {
				return _automated_farm_settings;
			}

			set {
				_automated_farm_settings = value;
			}
		}

		public string description {
			get {
				return _description;
			}

			set {
				_description = value;
			}
		}

		public string display_name {
			get {
				return _display_name;
			}

			set {
				_display_name = value;
			}
		}

		public Display_protocol_settings display_protocol_settings {
			get {
				return _display_protocol_settings;
			}

			set {
				_display_protocol_settings = value;
			}
		}

		public bool enabled {
			get {
				return _enabled;
			}

			set {
				_enabled = value;
			}
		}

		public Load_balancer_settings load_balancer_settings {
			get {
				return _load_balancer_settings;
			}

			set {
				_load_balancer_settings = value;
			}
		}

		/// <summary>
		/// Unlike max_sessions, this int has no ShouldSerialize method. Whether a 0 is written
		/// depends only on the serializer settings in use.
		/// </summary>
		public int server_error_threshold {
			get {
				return _server_error_threshold;
			}

			set {
				_server_error_threshold = value;
			}
		}

		public Session_settings session_settings {
			get {
				return _session_settings;
			}

			set {
				_session_settings = value;
			}
		}

		public bool use_custom_script_for_load_balancing {
			get {
				return _use_custom_script_for_load_balancing;
			}

			set {
				_use_custom_script_for_load_balancing = value;
			}
		}
	}

	/// <summary>
	/// Nested settings object for automated farms. Two members have conditional output:
	/// max_sessions is skipped when it is zero.
	/// </summary>
	public class Automated_farm_settings {
		private Customization_script_settings _customization_script_settings;
		private Customization_settings _customization_settings;
		private bool _enable_provisioning;
		private bool _enable_sysprep_domain_join;
		private string _max_session_type;
		private int _max_sessions;
		private int _min_ready_vms;
		/// <summary>
		/// The setter stores the caller's list reference and does not copy it. Items added to that
		/// list after assignment still appear when the object is serialized.
		/// </summary>
		private IList<Nics> _nics;
		private Pattern_naming_settings _pattern_naming_settings;
		private Provisioning_settings _provisioning_settings;
		private bool _stop_provisioning_on_error;
		private Storage_settings _storage_settings;
		private string _transparent_page_sharing_scope;

		public Customization_script_settings customization_script_settings {
			get {
				return _customization_script_settings;
			}

			set {
				_customization_script_settings = value;
			}
		}

		public Customization_settings customization_settings {
			get {
				return _customization_settings;
			}

			set {
				_customization_settings = value;
			}
		}

		public bool enable_provisioning {
			get {
				return _enable_provisioning;
			}

			set {
				_enable_provisioning = value;
			}
		}

		public bool enable_sysprep_domain_join {
			get {
				return _enable_sysprep_domain_join;
			}

			set {
				_enable_sysprep_domain_join = value;
			}
		}

		public string max_session_type {
			get {
				return _max_session_type;
			}

			set {
				_max_session_type = value;
			}
		}

		/// <summary>
		/// Paired with ShouldSerializemax_sessions below. Newtonsoft looks for a method named
		/// ShouldSerialize plus the exact property name and writes the key only when it returns
		/// true. For example, 0 leaves the key out, while 8 writes "max_sessions": 8. An explicit
		/// zero therefore cannot be sent. Renaming this property without renaming the method
		/// quietly turns the check off.
		/// </summary>
		public int max_sessions {
			get {
				return _max_sessions;
			}

			set {
				_max_sessions = value;
			}
		}

		public int min_ready_vms {
			get {
				return _min_ready_vms;
			}

			set {
				_min_ready_vms = value;
			}
		}

		public IList<Nics> nics {
			get {
				return _nics;
			}

			set {
				_nics = value;
			}
		}

		public Pattern_naming_settings pattern_naming_settings {
			get {
				return _pattern_naming_settings;
			}

			set {
				_pattern_naming_settings = value;
			}
		}

		public Provisioning_settings provisioning_settings {
			get {
				return _provisioning_settings;
			}

			set {
				_provisioning_settings = value;
			}
		}

		public bool stop_provisioning_on_error {
			get {
				return _stop_provisioning_on_error;
			}

			set {
				_stop_provisioning_on_error = value;
			}
		}

		public Storage_settings storage_settings {
			get {
				return _storage_settings;
			}

			set {
				_storage_settings = value;
			}
		}

		public string transparent_page_sharing_scope {
			get {
				return _transparent_page_sharing_scope;
			}

			set {
				_transparent_page_sharing_scope = value;
			}
		}
		/* Workaround to handle where some farms don't have the max_sessions property */
		public bool ShouldSerializemax_sessions() { return max_sessions != 0; }
	}

	/// <summary>
	/// Protocol choices for the farm. None of its members has a ShouldSerialize method, so all
	/// three are written whenever the object is serialized.
	/// </summary>
	public class Display_protocol_settings {
		private bool _allow_users_to_choose_protocol;
		private string _default_display_protocol;
		private bool _session_collaboration_enabled;

		public bool allow_users_to_choose_protocol {
			get {
				return _allow_users_to_choose_protocol;
			}

			set {
				_allow_users_to_choose_protocol = value;
			}
		}

		public string default_display_protocol {
			get {
				return _default_display_protocol;
			}

			set {
				_default_display_protocol = value;
			}
		}

		public bool session_collaboration_enabled {
			get {
				return _session_collaboration_enabled;
			}

			set {
				_session_collaboration_enabled = value;
			}
		}
	}

	/// <summary>
	/// Load balancing thresholds, seven ints plus one bool. None has conditional output, so unset
	/// ints go out as 0, subject to serializer settings.
	/// </summary>
	public class Load_balancer_settings {
		private int _connecting_session_threshold;
		private int _cpu_threshold;
		private int _disk_queue_length_threshold;
		private int _disk_read_latency_threshold;
		private int _disk_write_latency_threshold;
		private bool _include_session_count;
		private int _load_index_threshold;
		private int _memory_threshold;

		public int connecting_session_threshold {
			get {
				return _connecting_session_threshold;
			}

			set {
				_connecting_session_threshold = value;
			}
		}

		public int cpu_threshold {
			get {
				return _cpu_threshold;
			}

			set {
				_cpu_threshold = value;
			}
		}

		public int disk_queue_length_threshold {
			get {
				return _disk_queue_length_threshold;
			}

			set {
				_disk_queue_length_threshold = value;
			}
		}

		public int disk_read_latency_threshold {
			get {
				return _disk_read_latency_threshold;
			}

			set {
				_disk_read_latency_threshold = value;
			}
		}

		public int disk_write_latency_threshold {
			get {
				return _disk_write_latency_threshold;
			}

			set {
				_disk_write_latency_threshold = value;
			}
		}

		public bool include_session_count {
			get {
				return _include_session_count;
			}

			set {
				_include_session_count = value;
			}
		}

		public int load_index_threshold {
			get {
				return _load_index_threshold;
			}

			set {
				_load_index_threshold = value;
			}
		}

		public int memory_threshold {
			get {
				return _memory_threshold;
			}

			set {
				_memory_threshold = value;
			}
		}
	}

	/// <summary>
	/// Session timeout settings. Of the three minute counts, only
	/// disconnected_session_timeout_minutes and empty_session_timeout_minutes are suppressed when
	/// zero.
	/// </summary>
	public class Session_settings {
		private int _disconnected_session_timeout_minutes;
		private string _disconnected_session_timeout_policy;
		private int _empty_session_timeout_minutes;
		private string _empty_session_timeout_policy;
		private bool _logoff_after_timeout;
		private int _pre_launch_session_timeout_minutes;
		private string _pre_launch_session_timeout_policy;
		private string _session_timeout_policy;

		/// <summary>
		/// Checked by ShouldSerializedisconnected_session_timeout_minutes. A value of 0 drops the
		/// key, while 30 writes it. The method name must keep matching this property name exactly.
		/// </summary>
		public int disconnected_session_timeout_minutes {
			get {
				return _disconnected_session_timeout_minutes;
			}

			set {
				_disconnected_session_timeout_minutes = value;
			}
		}

		public string disconnected_session_timeout_policy {
			get {
				return _disconnected_session_timeout_policy;
			}

			set {
				_disconnected_session_timeout_policy = value;
			}
		}

		public int empty_session_timeout_minutes {
			get {
				return _empty_session_timeout_minutes;
			}

			set {
				_empty_session_timeout_minutes = value;
			}
		}

		public string empty_session_timeout_policy {
			get {
				return _empty_session_timeout_policy;
			}

			set {
				_empty_session_timeout_policy = value;
			}
		}

		public bool logoff_after_timeout {
			get {
				return _logoff_after_timeout;
			}

			set {
				_logoff_after_timeout = value;
			}
		}

		/// <summary>
		/// Has no ShouldSerialize companion, so it is not dropped at 0 the way the other two minute
		/// counts are.
		/// </summary>
		public int pre_launch_session_timeout_minutes {
			get {
				return _pre_launch_session_timeout_minutes;
			}

			set {
				_pre_launch_session_timeout_minutes = value;
			}
		}

		public string pre_launch_session_timeout_policy {
			get {
				return _pre_launch_session_timeout_policy;
			}

			set {
				_pre_launch_session_timeout_policy = value;
			}
		}

		public string session_timeout_policy {
			get {
				return _session_timeout_policy;
			}

			set {
				_session_timeout_policy = value;
			}
		}

		/* Workaround to handle where some session settings dont' have either disconnected_session_timeout_minutes or empty_session_timeout_minutes propertyies */
		public bool ShouldSerializedisconnected_session_timeout_minutes() { return disconnected_session_timeout_minutes != 0; }
		/// <summary>
		/// Same rule as the disconnected timeout. For example, empty_session_timeout_minutes = 0
		/// leaves the key out, while 15 includes it. Each ShouldSerialize method controls only its
		/// own property.
		/// </summary>
		public bool ShouldSerializeempty_session_timeout_minutes() { return empty_session_timeout_minutes != 0; }
	}
	#endregion

	#region GET

	/// <summary>
	/// Read model for the status result. The JsonProperty attribute binds the "status" key to
	/// Status. Members inherited from RestObject are filled from the same JSON.
	/// </summary>
	public class FarmMonitorData : RestObject {
		private string _status;

		[JsonProperty("status")]
		public string Status {
			get {
				return _status;
			}

			set {
				_status = value;
			}
		}
	}

	/// <summary>
	/// Read model for a single farm. Each JsonProperty binds one snake_case key, so renaming a C#
	/// property here does not change which key it reads. The nested settings use SessionSettings,
	/// LoadBalancerSettings, DisplayProtocolSettings and AutomatedFarmSettings, not the
	/// underscore-named classes above. As a result, a FarmInfo cannot be passed where a
	/// FarmsActionObject is expected.
	/// </summary>
	public class FarmInfo : RestObject {
		private string _name;
		private string _display_name;
		private string _type;
		private string _access_group_id;
		private bool _enabled;
		/// <summary>
		/// Read-only state. FarmsActionObject has no delete_in_progress member, so this value
		/// cannot be sent back in a POST or PUT body.
		/// </summary>
		private bool _delete_in_progress;
		private int _server_error_threshold;
		private SessionSettings _session_settings;
		private bool _use_custom_script_for_load_balancing;
		private LoadBalancerSettings _load_balancer_settings;
		private DisplayProtocolSettings _display_protocol_settings;
		private AutomatedFarmSettings _automated_farm_settings;
		/// <summary>
		/// Kept as raw long values exactly as read from JSON. No conversion to a date type happens
		/// here.
		/// </summary>
		private long _created_at;
		private long _updated_at;
		private string _desktop_pool_id;

		[JsonProperty("name")]
		public string Name {
			get {
				return _name;
			}

			set {
				_name = value;
			}
		}

		[JsonProperty("display_name")]
		public string DisplayName {
			get {
				return _display_name;
			}

			set {
				_display_name = value;
			}
		}

		[JsonProperty("type")]
		public string Type {
			get {
				return _type;
			}

			set {
				_type = value;
			}
		}

		[JsonProperty("access_group_id")]
		public string AccessGroupId {
			get {
				return _access_group_id;
			}

			set {
				_access_group_id = value;
			}
		}

		/// <summary>
		/// If the response lacks this key, Enabled keeps its default of false. An absent key and an
		/// explicit false therefore read the same.
		/// </summary>
		[JsonProperty("enabled")]
		public bool Enabled {
			get {
				return _enabled;
			}

			set {
				_enabled = value;
			}
		}

		[JsonProperty("delete_in_progress")]
		public bool DeleteInProgress {
			get {
				return _delete_in_progress;
			}

			set {
				_delete_in_progress = value;
			}
		}

		[JsonProperty("server_error_threshold")]
		public int ServerErrorThreshold {
			get {
				return _server_error_threshold;
			}

			set {
				_server_error_threshold = value;
			}
		}

		[JsonProperty("session_settings")]
		public SessionSettings SessionSettings {
			get {
				return _session_settings;
			}

			set {
				_session_settings = value;
			}
		}

		[JsonProperty("use_custom_script_for_load_balancing")]
		public bool UseCustomScriptForLoadBalancing {
			get {
				return _use_custom_script_for_load_balancing;
			}

			set {
				_use_custom_script_for_load_balancing = value;
			}
		}

		[JsonProperty("load_balancer_settings")]
		public LoadBalancerSettings LoadBalancerSettings {
			get {
				return _load_balancer_settings;
			}

			set {
				_load_balancer_settings = value;
			}
		}

		[JsonProperty("display_protocol_settings")]
		public DisplayProtocolSettings DisplayProtocolSettings {
			get {
				return _display_protocol_settings;
			}

			set {
				_display_protocol_settings = value;
			}
		}

		[JsonProperty("automated_farm_settings")]
		public AutomatedFarmSettings AutomatedFarmSettings {
			get {
				return _automated_farm_settings;
			}

			set {
				_automated_farm_settings = value;
			}
		}

		[JsonProperty("created_at")]
		public long CreatedAt {
			get {
				return _created_at;
			}

			set {
				_created_at = value;
			}
		}


		[JsonProperty("updated_at")]
		public long UpdatedAt {
			get {
				return _updated_at;
			}

			set {
				_updated_at = value;
			}
		}

		/// <summary>
		/// Present only on the read side, along with Name, Type, CreatedAt and UpdatedAt. None of
		/// these has a counterpart in the POST / PUT body.
		/// </summary>
		[JsonProperty("desktop_pool_id")]
		public string DesktopPoolId {
			get {
				return _desktop_pool_id;
			}

			set {
				_desktop_pool_id = value;
			}
		}
	}
	#endregion
}
