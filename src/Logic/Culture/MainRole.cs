/*
 * Represents the player's own role: a Role extended with one object per game feature, all created
 * together when the role is initialised.
 */
using Lannono.Base;
using Lannono.Logic.Option;
using Lannono.Logic.Target;
using Lannono.Proto;
using Lannono.Proto.FM;
using Lannono.Logic.Social.Friend;
using Lannono.Logic.Social.Team;
using Lannono.Logic.Social.Guild;
using Lannono.Proto.Com;
using Lannono.Logic.Trade;
using Lannono.Logic.Social.Rank;
using Lannono.Logic.Story;
using Lannono.Logic.Social;
using Lannono.Logic.Playing;
using Lannono.Logic.Welfare;

namespace Lannono.Logic.Culture
{
    public class MainRole : Role
    {
        //是否登陆
        public bool Logined { get; private set; }

        //各个模块
        public RoleQuests Quests { get; private set; }
        public ItemHash Items { get; private set; }
        public StorageHash Storages { get; private set; }
        public Team Team { get; private set; }
        public FriendHash Friends { get; private set; }
        public Shop Shop { get; private set; }
        public Market Market { get; private set; }
        public StoryHash Storys { get; private set; }
        public Refine Refine { get; private set; }
        public Option.Option Option { get; private set; }
        public Playing.Playing Playing { get; private set; }
        public RankMgr RankMgr { get; private set; }
        public Social.Guild.Guild Guild { get; private set; }
        public AutoFight AutoFight { get; private set; }
        public Welfare.Welfare Welfare { get; private set; }
        public OpenSuitActivity OpenSuitActivity { get; private set; }
        public RoleAlways RoleAlways { get; private set; }
        public WelfareShop WelfareShop { get; private set; }
        
        public FTFSwap FTFSwap { get; private set; }

        /// <summary>
        /// This method is declared with new, so it hides Role.Init rather than overriding it. It
        /// runs only through a MainRole-typed reference, as RoleHash.CreateMain does; a call
        /// through a Role reference runs Role.Init alone. base.Init comes first so the shared role
        /// parts exist before the feature modules.
        /// </summary>
        public new void Init(ulong id)
        {
            base.Init(id);
            // Several of these constructors, among them ItemHash, Refine and RoleAlways, register
            // handlers on RoleHash.Channel, so RoleHash.Init must already have set that channel.
            // Option and AutoFight also receive the role id.
            Option = new Option.Option(id);
            Quests = new RoleQuests();
            Items = new ItemHash();
            Storages = new StorageHash();
            Team = new Team();
            Friends = new FriendHash();
            Shop = new Shop();
            Market = new Market();
            Guild = new Social.Guild.Guild();
            RankMgr = new RankMgr();
            // MailMgr is a shared singleton that is initialised here rather than stored on the
            // role.
            Singleton<MailMgr>.Instance.Init();
            Storys = new StoryHash();
            Refine = new Refine();
            Playing = new Playing.Playing();
            AutoFight = new AutoFight(id);
            Welfare = new Welfare.Welfare();
            OpenSuitActivity = new OpenSuitActivity();
            RoleAlways = new RoleAlways();
            WelfareShop = new WelfareShop();
            FTFSwap = new FTFSwap();
        }
    }
}
