/// <summary>
/// Collects string keys, method names, numeric flags and endpoint base strings as compile-time
/// constants, so code that builds requests and reads responses can share one spelling for each.
/// Most method constants take the form "Class:method", where the part before the colon repeats a
/// str_class_* value, while some bare names such as loadHero carry no prefix. Many constants share
/// the same string, so a value alone does not tell which constant produced it. Being const, each
/// value is copied into its callers at compile time, so changing one means rebuilding them.
/// </summary>
public class ServerConst
	{
		#region keys
		#region common keys
		/// <summary>
		/// str_class is a key name, while the str_class_* values that follow are the words that
		/// appear before the colon in the "Class:method" constants further down, for example "Item"
		/// in "Item:sellItem".
		/// </summary>
		public const string str_class = "class";
		public const string str_class_player = "Player";
		public const string str_class_hero = "Hero";
		public const string str_class_city = "City";
		/// <summary>
		/// str_class_account and str_class_contacts hold "Player", the same value as
		/// str_class_player, so the three are interchangeable at runtime; the account and contacts
		/// method constants below all begin with "Player:".
		/// </summary>
		public const string str_class_account = "Player";
		public const string str_class_item = "Item";
		public const string str_class_quest = "Quest";
		public const string str_class_gift = "Gift";
		public const string str_class_blacksmith = "Blacksmith";
		public const string str_class_pve = "PVE";
		public const string str_class_chat = "Chat";
		public const string str_class_research = "Research";
		public const string str_class_contacts = "Player";
		public const string str_class_mail="Mail";
		public const string str_not_hash_result_key = "ret";
		public const string str_power_hash_key = "power";

		/// <summary>
		/// These two are plain names with no class prefix, unlike the "Item:" pair that follows;
		/// both styles occur across the file, so a caller cannot assume every method string
		/// contains a colon.
		/// </summary>
		public const string str_method_syntime = "syncTime";
		public const string str_method = "method";

		/// <summary>
		/// Each Item method is str_class_item, a colon and a method name; for example "Item" + ":"
		/// + "sellItem" gives exactly the value of str_item_method_sellItem.
		/// </summary>
		public const string str_item_method_setInventoryItem = "Item:setInventoryItem";
		public const string str_item_method_removeInventoryItem = "Item:removeInventoryItem";

		public const string str_method_loadHero = "loadHero";
		public const string str_method_getCities = "getCities";
		public const string str_method_swapHeroEquipment = "swapHeroEquipment";
		public const string str_method_setHead = "setHead";
		public const string str_method_setHair = "setHair";

		/// <summary>
		/// The value sent is "loadConsumableItem", and the three consumable transactions after it
		/// all start with the "Item:" prefix.
		/// </summary>
		public const string str_method_loadItem = "loadConsumableItem";
		public const string str_item_method_useItem = "Item:useConsumableItem";
		public const string str_item_method_buyItem = "Item:buyConsumableItem";
		public const string str_item_method_buyAndUseItem = "Item:buyAndUseConsumableItem";
		public const string str_item_method_sellItem = "Item:sellItem";

		/// <summary>
		/// The load call is the bare "loadAll", while the research transaction carries the
		/// "Research:" prefix, which matches str_class_research.
		/// </summary>
		public const string str_method_loadResearch = "loadAll";
		public const string str_research_method_startResearch = "Research:selectResearch";
		#region return params 
		/// <summary>
		/// errmsg and errno form a pair under the return-params region; str_status and str_message
		/// sit next to them with their own keys.
		/// </summary>
		public const string str_param_err_msg = "errmsg";
		public const string str_param_err_number = "errno";
		public const string str_current_server_time = "current_server_time";
		public const string str_params = "params";
		public const string str_status = "status";
		public const string str_message = "message";
		public const string str_data = "data";
		public const string str_trace = "trace";

		public const string str_login_result = "login_result";
		public const string str_access_token = "access_token";
		/// <summary>
		/// The string "uid" is also held by str_gift_param_uid, str_blacksmith_uid,
		/// str_contacts_param_uid_l, str_chat_param_uid_l and str_mail_field_uid, so all of these
		/// produce the same key.
		/// </summary>
		public const string str_uid = "uid";
		public const string str_city_id = "city_id";
		public const string str_city_name = "city_name";
		
		public const string str_item_prop_id = "item_property_id";
		public const string str_item = "item";
		/// <summary>
		/// "item_id" is also the value of str_hero_param_item_id, str_blacksmith_param_item_id,
		/// str_blacksmith_item_id and str_combine_itemId.
		/// </summary>
		public const string str_item_id = "item_id";//old version item id
		public const string str_curve_internal_id = "curve_internal_id";
		/// <summary>
		/// "hero_id" is also held by str_hero_param_hero_id and str_blacksmith_hero_id.
		/// </summary>
		public const string str_hero_id = "hero_id";
		public const string str_total_slots = "total_slots";
		public const string str_inventory =  "inventory";
		public const string str_slot = "slot";
		public const string str_defenders = "defending_troops";
		public const string str_wall_traps = "traps";
		public const string str_reinforcers = "reinforcing_troops";
		public const string str_war_rallied_troops="war_rallied_troops";
		public const string str_quantity = "quantity";
		public const string str_critical_essence = "critical_essence";
		public const string str_essence = "essence";
		public const string str_total_essence = "total_essence";
		public const string str_level = "level";
		public const string str_name= "name";
		public const string str_acronym = "acronym";
		public const string str_user_name =  "user_name";
		public const string str_icon = "icon";
		public  const string str_hero_xp = "xp";
		public  const string str_item_xp = "item_exp";
		public const string str_bodyPos = "bodyPos";
		public const string str_zone_id = "zone_id";
		public const string str_chapter_id = "chapter_id";
		public const string str_node_number = "node_number";
		/// <summary>
		/// "alliance" is shared with str_chat_alliance_json_key, str_quest_json_key_alliance_quest,
		/// str_alliance_json_key and str_chat_data_key_alliance, so one key serves several
		/// sections.
		/// </summary>
		public const string str_allianceInfo = "alliance";
		public const string str_material_item = "material_item";
		public const string str_gem_item = "gem_item";
		public const string str_catalyst_item = "catalyst_item";
		public const string str_chest_item = "chest_item";
		/// <summary>
		/// The equipment slot keys from chest to the third accessory all follow the pattern of a
		/// slot word plus "_item".
		/// </summary>
		public const string str_leg_item = "leg_item";
		public const string str_helm_item = "helm_item";
		public const string str_head_item = "head_item";
		public const string str_glove_item = "glove_item";
		public const string str_hair_item = "hair_item";
		public const string str_pri_weapon_item = "pri_weapon_item";
		public const string str_accessory1_item = "accessory1_item";
		public const string str_accessory2_item = "accessory2_item";
		public const string str_accessory3_item = "accessory3_item";


		public const string str_success = "success";

		public const string str_march_struct = "marchStruct";
		public const string str_march_id = "march_id";
		
		public const string str_march_data = "march";
		 /// <summary>
		 /// "start_troops" and "end_troops" are also held by str_report_start_troops and
		 /// str_report_end_troops in the report region.
		 /// </summary>
		 public const string str_start_troops = "start_troops";
		public const string str_start_monsters = "start_monsters";
		public const string str_end_troops = "end_troops";
		public const string str_end_monsters = "end_monsters";
		public const string str_troops = "troops";
		public const string str_monsters = "monsters";
		/// <summary>
		/// str_resources is the plural key. The four resource kind values after str_resource are
		/// silver, wood, food and ore.
		/// </summary>
		public const string str_resources = "resources";
		public const string str_rewards = "rewards";
		public const string str_attachment = "attachment";
		public const string str_attachment_expiration_time= "attachment_expiration_time";
		public const string str_gold = "gold";
		public const string str_resource = "resource";
		public const string str_resource_silver = "silver";
		public const string str_resource_wood = "wood";
		public const string str_resource_food = "food";		
		public const string str_resource_ore = "ore";
		
		public const string str_state = "state";
		public const string str_battle_log = "battle_log";
		public const string str_win = "win";
		public const string str_winner = "winner";
		public const string str_winner_uid = "winner_uid";
		public const string str_rounds = "rounds";
		public const string str_attacker = "attacker";
		public const string str_defender =  "defender";
		public const string str_attack_unit = "attackUnit";
		public const string str_defend_unit = "defendUnit";
		public const string str_damage_dealt = "damage_dealt";
		/// <summary>
		/// Two spellings of time range keys coexist: "start_ts"/"end_ts" here, and
		/// "start_time"/"end_time" on the next two lines, which the quest params reuse.
		/// </summary>
		public const string str_start_ts= "start_ts";
		public const string str_end_ts = "end_ts";
		public const string str_start_time = "start_time";
		public const string str_end_time = "end_time";
		public const string str_pve_zone ="pve_zone";
		
		public const string str_zone = "zone";
		public const string str_chapter = "chapter";
		public const string str_internal_id = "internal_id";
		public const string str_type = "type";
		public const string str_encounter_id = "encounter_id";
		public const string str_encounter_seq = "encounter_seq";
		public const string str_location_index = "location_index";
		public const string str_job_id =  "job_id";
		
		public const string str_progressions = "progressions";
        public const string str_progression = "progression";
		
		public const string str_quest = "quest";
		/// <summary>
		/// These three single-letter values differ from the "map_x" and "map_y" keys two lines
		/// below, so the two coordinate forms cannot be swapped.
		/// </summary>
		public const string str_city_coordinate_k ="k";
		public const string str_city_coordinate_x ="x";
		public const string str_city_coordinate_y ="y";
		public const string str_mapX =  "map_x";
		public const string str_mapY = "map_y";

		public const string str_user_json_key = "user";
		public const string str_hero_json_key ="hero";
		public const string str_troops_json_key = "troops";
		public const string str_pve_json_key = "pve";
		public const string str_pvp_json_key = "pvp";
		public const string str_rally_json_key = "rally";
		public const string str_research_json_key = "research";
		public const string str_quests_json_key = "quests";
		public const string str_bounties_json_key = "bounties";
		public const string str_skill_json_key="skill";
		/// <summary>
		/// The value is "points_remains", which does not follow the "_json_key" naming of its
		/// neighbours, so go by the value.
		/// </summary>
		public  const string str_skillpoints_json_key = "points_remains";
		public const string str_consumable_json_key = "consumables";
		public const string str_stats_json_key = "stats";
		public const string str_online_status_json_key = "friends_online_status";
		public const string str_metrics_header_line="headers";

		/// <summary>
		/// These five chat keys have exactly the same values as the str_chat_data_key_* constants
		/// in the chat region.
		/// </summary>
		public const string str_chat_private_json_key = "private";
		public const string str_chat_kingdom_json_key = "kingdom";
		public const string str_chat_alliance_json_key = "alliance";
		public const string str_chat_rooms_json_key = "rooms";
		public const string str_chat_groups_json_key = "groups";
		
		#endregion		
		#endregion
		#endregion
		#region hero
		
		/// <summary>
		/// All hero methods start with "Hero:", the value of str_class_hero; the skill region below
		/// uses the same prefix.
		/// </summary>
		public const string str_hero_method_replaceEquipment = "Hero:replaceEquipment";
		public const string str_hero_method_equip = "Hero:equip";
		public const string str_hero_mehtod_unequip = "Hero:unequip";
		
		public const string str_hero_param_hero_id = "hero_id";
		public const string str_hero_param_body_pos = "body_pos";
		public const string str_hero_param_item_id = "item_id";
		public const string str_hero_param_old_item_id = "old_item_id";
		public const string str_hero_param_new_item_id = "new_item_id";
		#endregion
		#region skill
		/// <summary>
		/// str_class_skilltree is "Hero", equal to str_class_hero, so skill calls travel under the
		/// hero class name rather than a class of their own.
		/// </summary>
		public const string str_class_skilltree ="Hero";
		public const string str_skill_method_resetSkills = "Hero:resetSkillks";
		public const string str_skill_method_loadPoints = "Hero:loadPointsRemaining";
		public const string str_skill_method_selectSkill = "Hero:selectSkill";
		#endregion
		#region gift 
		/// <summary>
		/// The gift methods begin with "Gift:", matching str_class_gift, and the parameter keys
		/// below serve them.
		/// </summary>
		public const string str_gift_method_check = "Gift:checkSecretGift";
		public const string str_gift_method_accept =  "Gift:acceptSecretGift";
		public const string str_gift_method_send_alliance_gift = "Gift:sendAllianceGift";
		
		public const string str_gift_param_uid = "uid";
		public const string str_gift_param_dueTime = "due_time";
		public const string str_gift_param_rewardID = "reward_id";
		public const string str_gift_param_rewardCount = "reward_count";
		public const string str_gift_param_result="result";		
		#endregion
		#region report
		public const string str_report_start_troops = "start_troops";
		public const string str_report_end_troops = "end_troops";
		public const string str_report_wounded_troops = "wounded_troops";
		public const string str_report_start_power = "start_power";
		public const string str_report_end_power = "end_power";
		/// <summary>
		/// "power" is also the value of str_power_hash_key near the top of the file.
		/// </summary>
		public const string str_report_power = "power";
		#endregion

		#region inventory
		/// <summary>
		/// "inventories" is the plural form, while str_inventory above holds "inventory"; these are
		/// separate keys.
		/// </summary>
		public const string str_inventory_json_key="inventories";
		#endregion

		#region quest
		// cient<->server interface(CS)
		public const string str_method_loadQuest = "loadQuest";
		/// <summary>
		/// The load call above is bare, while every quest transaction from here on carries the
		/// "Quest:" prefix.
		/// </summary>
		public const string str_quest_json_key_empire_quest = "empire";
		public const string str_quest_json_key_daily_quest = "daily";
		public const string str_quest_json_key_alliance_quest = "alliance";
		public const string str_quest_json_key_daily_streak = "daily_streak";
		public const string str_quest_json_key_alliance_streak = "alliance_streak";
		public const string str_quest_json_key_streak_gifts = "streak_gifts";
		public const string str_quest_method_collectEmpireQuestReward = "Quest:collectEmpireQuestReward";

		//client<->server interface(CS)
		public const string str_quest_method_loadDailyQuest = "Quest:loadDailyQuest";
		public const string str_quest_method_startDailyQuest = "Quest:startDailyQuest";
		public const string str_quest_method_checkDailyQuest = "Quest:checkDailyQuest";
		public const string str_quest_method_collectDailyQuestReward = "Quest:collectDailyQuestReward";
		public const string str_quest_method_refreshDailyQuest = "Quest:refreshDailyQuest";

		public const string str_quest_method_loadAllianceQuest = "Quest:loadAllianceQuest";
		public const string str_quest_method_startAllianceQuest = "Quest:startAllianceQuest";
		public const string str_quest_method_checkAllianceQuest = "Quest:checkAllianceQuest";
		public const string str_quest_method_collectAllianceQuestReward = "Quest:collectAllianceQuestReward";

		public const string str_quest_method_refreshAllianceQuest = "Quest:refreshAllianceQuest";
		public const string str_quest_method_open_daily_chest = "Quest:openDailyChest";
		public const string str_quest_method_finish_empire_quest = "Quest:finishEmpireQuest";
		public const string str_quest_method_collectSpecialQuestReward = "Quest:collectSpecialQuestReward";

		/// <summary>
		/// str_quest_param_due_time and str_quest_param_end_time both hold "end_time", as does
		/// str_end_time, so they yield one key.
		/// </summary>
		public const string str_quest_param_due_time = "end_time";
		public const string str_quest_param_daily_steak="daily_steak";//daily quest
		public const string str_quest_param_status="status";
		public const string str_quest_param_quests="quests";
		public const string str_quest_param_quest_id = "quest_id";
		public const string str_quest_param_job_id = "job_id";
		public const string str_quest_param_start_time="start_time";
		public const string str_quest_param_end_time="end_time";
		public const string str_quest_param_city_id="city_id";
		public const string str_quest_param_internal_id="internal_id";
		public const string str_quest_param_random_reward_id = "random_reward_id";
		public const string str_quest_param_requirement_value="requirement_value";

		public const string str_quest_json_key_chest="chest_id";//daily quest
		public const string str_quest_json_key_reward_id="reward_id";//daily quest
		/// <summary>
		/// The three chest status values are plain strings, so a status must equal one of them
		/// exactly to match.
		/// </summary>
		public const string str_quest_chest_status_unopened = "unopened";
		public const string str_quest_chest_status_opened = "opened";
		public const string str_quest_chest_status_unavailable = "unavailable";
		#endregion
		
		
		
		/// <summary>
		/// These keys sit outside any region. str_daily_streak_key has the same "daily_streak"
		/// value as str_quest_json_key_daily_streak.
		/// </summary>
		public const string str_vip_points_key="vip_points";
		public const string str_vip_job_id_key = "vip_job_id";
		public const string str_daily_streak_key="daily_streak";
		public const string str_vip_consecutive_log_in_key="consecutive_login_days";


		#region city
		public const string str_city_json_key = "city";
		/// <summary>
		/// The value sent is "training", whatever the constant's name suggests.
		/// </summary>
		public const string str_city_jobs_key = "training";

		public const string str_cityid_json_key = "city_ids"; 
		#endregion

		#region alliance
		public const string str_class_alliance = "Alliance";
		public const string str_alliance_json_key = "alliance";
		public const string str_alliance_id = "alliance_id";
		public const string str_method_get_alliance_details = "Alliance:getAllianceDetailInfo";
		#endregion

		#region rune
		/// <summary>
		/// str_class_rune is "Debug", and the buyGold method below begins with that same prefix.
		/// </summary>
		public const string str_class_rune = "Debug";
		public const string str_rune_methond_buyGold="Debug:buyGold";
		public const string str_rune_param_amount="amount";
		public const string str_rune_param_type_id = "type_id";
		#endregion

	#region blacksmith

		//transactions
		public const string str_blacksmith_method_enhance = "Blacksmith:enhance";
		/// <summary>
		/// Each blacksmith transaction uses the "Blacksmith:" prefix, which matches
		/// str_class_blacksmith.
		/// </summary>
		public const string str_blacksmith_method_embedGem = "Blacksmith:embedGem";
		public const string str_blacksmith_method_removeGem = "Blacksmith:removeGem";
		public const string str_blacksmith_method_destroyGem = "Blacksmith:destroyGem";
		public const string str_blacksmith_method_replaceGem ="Blacksmith:replaceGem";
		public const string str_blacksmith_method_unlockGem = "Blacksmith:unlockGem";
		public const string str_blacksmith_method_combineGem = "Blacksmith:combineGem";
		public const string str_blacksmith_method_combineEquip = "Blacksmith:combineEquip";

		// request fileds
		public const string str_blacksmith_param_item_id = "item_id";
		public const string str_blacksmith_param_disassembled_item_id = "disassembled_item_id";
		public const string str_blacksmith_param_items = "items";
		public const string str_blacksmith_param_equipment_item_id = "equipment_item_id";
		public const string str_blacksmith_param_gem_slot_id = "gem_slot_id";
		public const string str_blacksmith_param_gem_item_id = "gem_item_id";
		public const string str_blacksmith_param_saver_id = "saver_id";
		
		/// <summary>
		/// "Blacksmith:embed" and "Blacksmith:embedGem" are different method strings, and so are
		/// unlockGem and unlockGemSlot.
		/// </summary>
		public const string str_blacksmith_method_embed = "Blacksmith:embed";
		public const string str_blacksmith_method_unlockGemSlot="Blacksmith:unlockGemSlot";		
		
		public const string str_blacksmith_method_embedWithGemSaver = "Blacksmith:embedWithGemSaver";
		/// <summary>
		/// This is a bare name with no class prefix, unlike the blacksmith combine methods.
		/// </summary>
		public const string str_method_combine = "combine";
		
		public const string str_blacksmith_uid = "uid";
		public const string str_blacksmith_item_id = "item_id";
		
		// enhance fields
		public const string str_enhance_disassembledItemId = "disassembledItemId";
		/// <summary>
		/// "success" here and in str_combine_success equals str_success, so all three read the same
		/// field.
		/// </summary>
		public const string str_enhance_success = "success";
		public const string str_enhance_gain_exp = "exp";
		
		//combine gem fields
		public const string str_combine_success = "success";
		public const string str_combine_itemId = "item_id";
		public const string str_combine_quantity = "quantity";
		public const string str_combine_itemPropertyId = "itemPropertyId";
		
		
		//for the equipment embeding gem response
		public const string str_blacksmith_hero_id = "hero_id";
		/// <summary>
		/// The response fields use camelCase forms such as itemEquipmentId and saverId, while the
		/// request fields above use snake_case forms such as gem_slot_id, so the two sets are not
		/// interchangeable.
		/// </summary>
		public const string str_blacksmith_itemEquipmentId= "itemEquipmentId";
		public const string str_blacksmith_gem_slots="gems";
		public const string str_blacksmith_gem_slotId = "gem_slot_id";
		public const string str_blacksmith_itemGemId="itemGemId";
		public const string str_blacksmith_saverId = "saverId";
		/// <summary>
		/// "items" equals str_blacksmith_param_items, so the same key is used in both directions.
		/// </summary>
		public const string str_blacksmith_combine_items = "items";
		
		
	#endregion

		#region pve
		public const string  str_method_loadUserMarch= "loadUserMarch";
		/// <summary>
		/// The PVE methods share the "PVE:" prefix, which matches str_class_pve; the user march
		/// load above is bare.
		/// </summary>
		public const string str_pve_method_startMarch ="PVE:startMarch";
		public const string str_pve_method_loadMarch = "PVE:loadMarch";
		public const string str_pve_method_recallMarch = "PVE:recallMarch";
		public const string str_pve_method_loadEncounter =  "PVE:loadEncounter";
		public const string str_pve_method_openZone = "PVE:openZone";
		public const string str_pve_method_loadChapter ="PVE:loadChapter";
		

		#endregion
		#region contacts
		public const string str_contacts_json_key = "contacts";

		/// <summary>
		/// The contact methods all begin with "Player:", the shared value of str_class_contacts and
		/// str_class_player.
		/// </summary>
		public const string str_contacts_method_fetch_contacts = "Player:fetchContacts";
		public const string str_contacts_method_add_contacts = "Player:addContacts";
		public const string str_contacts_method_accept_contacts = "Player:acceptContacts";
		public const string str_contacts_method_block_contact = "Player:blockOrUnblockContacts";
		public const string str_contacts_method_remove_contacts = "Player:removeContacts";

		public const string str_contacts_param_uid_l = "uid";
		public const string str_contacts_param_contacts_uid_l = "contacts_uid";
		public const string str_contacts_param_contact_uid_l = "contact_uid";
		/// <summary>
		/// The operate key is paired with one of the two values on the next lines, "block" or
		/// "unblock".
		/// </summary>
		public const string str_contacts_block_operate = "operate";
		public const string str_contacts_block = "block";
		public const string str_contacts_unblock = "unblock";
		#endregion

		#region chat

		public const string str_chat_json_key = "chat";

		public const string str_chat_data_key_private = "private";
		public const string str_chat_data_key_kingdom = "kingdom";
		public const string str_chat_data_key_alliance = "alliance";
		public const string str_chat_data_key_rooms = "rooms";
		public const string str_chat_data_key_groups = "groups";

		/// <summary>
		/// The kingdom and group init calls are bare names, while the room init and the other chat
		/// actions carry the "Chat:" prefix.
		/// </summary>
		public const string str_chat_method_kingdom_init = "getInitChatKingdom";

		public const string str_chat_method_room_init = "Chat:getInitChatRooms";
		public const string str_chat_method_room_create = "Chat:createRoom";
		public const string str_chat_method_room_delete = "Chat:deleteRoom";
		public const string str_chat_method_room_setup = "Chat:setupRoom";
		public const string str_chat_method_room_join = "Chat:joinRoom";
		public const string str_chat_method_room_leave = "Chat:leaveRoom";
		public const string str_chat_method_room_search = "Chat:searchRoom";
		public const string str_chat_method_room_promote = "Chat:promote";
		public const string str_chat_method_group_init = "getInitChatGroup";
		public const string str_chat_method_group_create = "Chat:createGroup";
		public const string str_chat_method_group_delete = "Chat:deleteGroup";
		public const string str_chat_method_group_leave = "Chat:leaveGroup";
		public const string str_chat_method_room_ban = "Chat:banUser";
		public const string str_chat_method_room_group_silence = "Chat:silenceUser";
		public const string str_chat_method_room_group_kick = "Chat:kickUser";
		public const string str_chat_method_block = "Chat:blockUser";
		public const string str_chat_method_unUserChat = "Chat:unUserChat";
		
		
		public const string str_chat_param_uid_l = "uid";
		public const string str_chat_param_user_list_slist = "user_list";
		public const string str_chat_param_name_s = "name";
		public const string str_chat_param_room_name_s = "room_name";
		public const string str_chat_param_alliance_id_l = "alliance_id";
		public const string str_chat_param_room_id_l = "room_id";
		public const string str_chat_param_group_id_l = "group_id";
		/// <summary>
		/// The is_open and is_search keys are named for the on/off values defined below as "on" and
		/// "off".
		/// </summary>
		public const string str_chat_param_is_open_value_on_off = "is_open";
		public const string str_chat_param_is_search_value_on_off = "is_search";
		public const string str_chat_param_title_s = "title";
		public const string str_chat_param_search_name_s = "search_name";
		public const string str_chat_param_romote_uid_l = "romote_uid";
		/// <summary>
		/// "cmd" is the same string PushManager.MsgData uses as a table key; here it carries
		/// "promote" or "demote".
		/// </summary>
		public const string str_chat_param_cmd_value_promete_demote = "cmd";
		public const string str_chat_param_user_list="user_list";
		/// <summary>
		/// "type" is also held by str_type and str_mail_field_mail_type, and here takes the ban,
		/// silence or block values below.
		/// </summary>
		public const string str_chat_param_type = "type";
		public const string str_chat_param_ban_uid_l = "ban_uid";
		public const string str_chat_param_silence_uid_l = "s_uid";
		public const string str_chat_param_kick_uid_l = "kick_uid";
		public const string str_chat_param_block_uid_l = "block_uid";
		public const string str_chat_param_be_uid_l = "be_uid";


		public const string str_chat_value_on = "on";
		public const string str_chat_value_off = "off";
		public const string str_chat_value_promete = "promote";
		public const string str_chat_value_demote = "demote";
		/// <summary>
		/// The alliance, room and group channel values equal the param keys of the same names
		/// defined earlier in this region.
		/// </summary>
		public const string str_chat_value_channel_kingdom_id="kingdom_id";
		public const string str_chat_value_channel_alliance_id="alliance_id";
		public const string str_chat_value_channel_room_id="room_id";
		public const string str_chat_value_channel_group_id="group_id";

		public const string str_chat_value_type_ban = "ban";
		public const string str_chat_value_type_silence = "silence";
		public const string str_chat_value_type_block = "block";
		#endregion
		
		#region mail
		/// <summary>
		/// The mail methods share the "Mail:" prefix, which matches str_class_mail.
		/// </summary>
		public const string str_mail_method_tagFavorite="Mail:tagFavorite";
		public const string str_mail_method_getList="Mail:getList";
		public const string str_mail_method_deleteMail = "Mail:deleteMail";
		public const string str_mail_method_send_mail = "Mail:sendMail";
		public const string str_mail_method_send_alliance_mail= "Mail:sendAllianceMail";


		public const string str_mail_para_flag = "flag"; //取得邮件的筛选类型
		public const string str_mail_para_mailId="mail_id";
		public const string str_mail_para_mailIds="mail_ids";
		public const string str_mail_para_mails="mails";
		/// <summary>
		/// "last_mail_id" is also the value of str_mail_field_last_mail_id, and both lastFreshTime
		/// constants hold one string.
		/// </summary>
		public const string str_mail_para_offset_mail_id = "last_mail_id";
		public const string str_mail_para_last_fresh_time = "lastFreshTime";
		
		public const string str_mail_field_last_fresh_time = "lastFreshTime";
		// Field
		public const string str_mail_field_mail = "mail";
		public const string str_mail_field_subject = "subject";
		public const string str_mail_field_mail_type = "type";
		public const string str_mail_field_from_portrait = "from_portrait";
		public const string str_mail_field_mail_category = "category";
		public const string str_mail_field_body = "data";  // message body
		public const string str_mail_field_text = "text";
		public const string str_mail_field_from_uid = "from_uid";
		public const string str_mail_field_from_uname= "from_uname";
		public const string str_mail_field_to_username ="to_username";
		public const string str_mail_field_to_uid= "to_uid";
		public const string str_mail_field_to_uids= "to_uids";
		public const string str_mail_field_is_new_subject = "is_new_subject";
		public const string str_mail_field_uid="uid";
		
		public const string str_mail_field_list = "list";
		public const string str_mail_field_count="count";
		public const string str_mail_field_status="status";
		public const string str_mail_field_attachment_status="attachment_status";
		public const string str_mail_field_ctime = "ctime";
		public const string str_mail_field_portrait = "portrait";
		public const string str_mail_field_favorite="favorite";
		public const string str_mail_field_last_mail_id = "last_mail_id";

		public const string str_mail_field_goods_id = "goods_id";
		public const string str_mail_field_goods_count="amount";

		/// <summary>
		/// Each status is a distinct power of two from 1 to 256, so statuses combine with bitwise
		/// OR; for example UNREAD|MARK is 1|4 = 5, and (5 &amp; 4) != 0 tests for MARK.
		/// </summary>
		public const int mail_STATUS_UNREAD = 1;  
		public const int mail_STATUS_NEW = 2;
		public const int mail_STATUS_MARK = 4;
		public const int mail_STATUS_STICKY = 8;
		public const int mail_STATUS_NORMAL = 16;  
		public const int mail_STATUS_REPORT = 32;
		public const int mail_STATUS_ALLIANCE= 64;
		public const int mail_STATUS_SENT = 128;
		public const int mail_STATUS_REDEEMED = 256;
		/// <summary>
		/// int.MaxValue sets every bit except the sign bit, so ANDing it with any mix of the nine
		/// flags returns that mix unchanged.
		/// </summary>
		public const int mail_STATUS_ALL = int.MaxValue; 
		

		#endregion

		#region account
		public const string str_account_method_getUserInfoByUsername = "Player:getUserInfoByUsername";
		public const string str_account_param_username = "username";
		public const string str_account_param_usernames = "user_names";
		#endregion
		#region login


		/// <summary>
		/// Declared as double, so comparing a numeric status held as double with these needs no
		/// conversion.
		/// </summary>
		public const double _serverok = 1; 
		public const double _servererror = 0; 
		public const bool _login_ok = true;
		
		#endregion login

		
		/// <summary>
		/// 15 slots, kept beside the other server constants as a plain int.
		/// </summary>
		public const int DefaultInventorySlots = 15;
		
		public const string SystemWinner = "SYSTEM";


		#region MarchState
		/// <summary>
		/// The six march states are exact strings; note the camelCase "goHome" among lower-case
		/// values.
		/// </summary>
		public const string MarchStateMarching = "marching";
		public const string MarchStateAttacked = "attacked";
		public const string MarchStateEncamping = "encamping";
		public const string MarchStateGathering = "gathering";
		public const string MarchStateGoHome = "goHome";
		public const string MarchStateDone = "done";
		#endregion

		#region new batch protocol keys
		public const string str_recvChatAt = "recvChatAt";
		public const string str_clientTime = "clientTime";
		public const string str_serverTime = "serverTime";

		/// <summary>
		/// The batch keys split a message into "head" and "body", with send and receive times and a
		/// batch id alongside.
		/// </summary>
		public const string str_BatchSendTime = "sendTime";
		public const string str_BatchRecvTime = "recvTime";
		public const string str_BatchID = "batchID";
		public const string str_BatchHeader = "head";
		public const string str_BatchBody = "body";

		#endregion
		#region SERVER CONSTS

		// Jobs
		public const string str_jobs_json_key = "jobs";
		// research
		public const string str_research_param_research_id = "research_id";

		/// <summary>
		/// The values sent differ from the names: "open_gambit" and "tutorial_type".
		/// </summary>
		public const string str_opening_cinematic_id = "open_gambit";
		public const string str_tutorial_id = "tutorial_type";
		public const string str_early_goal_tutorial_id = "early_goal_tutorial_type";

		/// <summary>
		/// The strings from here to the end of the region are config key names; several follow the
		/// "is_..._open" pattern.
		/// </summary>
		public const string str_join_alliance_stronghold_level = "join_alliance_stronghold_level";
		public const string str_wonder_stronghold_level = "wonder_stronghold_level";
		public const string str_last_join_alliance_level = "join_alliance_level";
		public const string str_last_enter_wonder_level = "wonder_level";
		public const string str_join_alliance_abtest = "join_alliance_abtest";
		public const string str_month_card_abtest = "month_card_abtest";
		public const string str_new_iap_ui = "new_iap_ui";
		public const string str_translation_abtest = "translation_abtest";
		public const string str_nlp_engine_abtest = "nlp_engine_abtest";
		public const string str_pz_test = "pz_test";
		public const string str_open_subscription = "is_open_subscription";
		public const string str_server_open_time = "server_open_time";
		public const string str_exchange_switch = "exchange_switch";
		public const string str_open_annv = "is_annv_open";
		public const string str_open_world_auction = "is_world_auction_open";
		public const string str_open_building_glory = "is_build_glory_open";
		public const string str_open_merlin_trials = "is_merlin_trial_open";


	#endregion

	#region server const
		/// <summary>
		/// Endpoint bases are plain strings. Most end with a slash, ready for a relative path to be
		/// appended, but GATE_PTR and GAME_37WAN have none, and the last two config constants
		/// already name a file.
		/// </summary>
		public const string SERVER_DEV = "http://dev.example/api/";
		public const string SERVER_RELEASE = "http://release.example:8000/api/";
		public const string SERVER_MASTER = "http://master.example/api/";
		public const string SERVER_GLOBLE = "http://global.example/api/";
		public const string SERVER_GOG_LY_MASTER = "http://ly-master.example:8000/api/";

		public const string GM_DEV = "http://dev.example:8080/";
		public const string GM_RELEASE = "http://release.example:555/";
		public const string GM_MASTER = "http://master.example:8080/";
		public const string GM_GOG_LY_MASTER = "http://ly-master.example:555/";
		public const string GM_CN_MASTER = "http://cn-master.example:8080/";
		public const string GM_WONDER_WAR = "http://wonder-war.example:8080/";
		public const string GM_PTR = "http://ptr.example:8080/";

		public const string GATE_US = "http://global.example/";
		public const string GATE_CN = "http://cn.example:8000/";
		public const string GATE_RU = "http://global-rus.example/";
		public const string GATE_PTR = "http://ptr.example";

		public const string GAME_37WAN = "http://dw-cn.example:8000";
		public const string GAME_U8WAN ="http://release-games.example/";
		
		public const string SERVER_37 = "http://dw-cn-review.example:555/";
		public const string SERVER_CONFIGS_37 = "http://dw-cn-gm.example:555/data_online.php";
		public const string SERVER_CONFIG_PTR = "http://ptr.example:8080/data_online.php";
#endregion
	}
