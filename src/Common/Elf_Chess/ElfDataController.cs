/*
 * Keeps one process-wide table of piece definitions and answers lookups against it. Each entry has
 * an id, a name, an image path, life, attack, a consume cost, intro text, skill text, a skill
 * function name and a skill trigger number. GetInstance creates the shared controller on first use
 * and fills the table from the JSON embedded in LoadDataFromConfig. LoadDataFromFile can replace
 * that table with JSON read through FileController, and because both loaders write the same static
 * field, whichever ran last decides what every caller sees. GetAllElfData hands out the stored
 * array itself, GetElfData searches it by id and returns a Clone of the match, and
 * GetAttributeValue picks life or attack out of that result.
 */
using Common.FileIO;
using UnityEngine;

namespace Common.Elf_Chess {
    /// <summary>
    /// Every field is static, so the table belongs to the class rather than to any one controller.
    /// GetInstance is the usual entry point and caches one controller. The public constructor still
    /// lets other code build more controllers, but those extra instances have no data of their own.
    /// They read and replace the same static table, so a load through any instance changes what all
    /// of them return.
    /// </summary>
    public class ElfDataController
    {
        /// <summary>
        /// Relative path handed unchanged to FileController's LoadJsonFromPersistentData. Only
        /// LoadDataFromFile reads it; GetInstance and LoadDataFromConfig never touch it, so
        /// changing this value has no effect on the embedded table. The text stored at this
        /// location must have the same shape as the embedded JSON, an object whose allElfData array
        /// holds the entries, or the parse in LoadDataFromFile produces a table with nothing usable
        /// in it.
        /// </summary>
        private static string staticDataFilePath = "Data/ChessElf/data.json";
        /// <summary>
        /// The single shared table, null until one of the two loaders has run. GetAllElfData and
        /// GetElfData dereference it without checking, so calling them on a controller made with
        /// new before any load throws NullReferenceException. Each load replaces the whole object
        /// rather than merging into it. Entries from an earlier load that are absent from the new
        /// JSON are therefore gone, and there is no way to add one entry at a time.
        /// </summary>
        private static AllElfData data;
        /// <summary>
        /// Cached controller returned by GetInstance. It stays null until the first GetInstance
        /// call and is never reset afterwards, so later calls reuse the same object for the rest of
        /// the process.
        /// </summary>
        private static ElfDataController instance;

        /// <summary>
        /// Does no work, and in particular does not load anything. A controller built this way sees
        /// whatever table is already in the static field. That may be the embedded table, a file
        /// table, or null if nothing has loaded yet. Call one of the load methods before querying
        /// if no GetInstance call has happened yet.
        /// </summary>
        public ElfDataController()
        {
        }

        /// <summary>
        /// Lazy accessor. The first call creates the controller and loads the embedded table; every
        /// later call returns the cached object without loading again.
        /// </summary>
        public static ElfDataController GetInstance()
        {
            // The null test is the only thing that decides whether the embedded table gets loaded.
            // Once the instance exists, later calls skip the load entirely. As a result, a table
            // loaded from file after the first GetInstance call stays in place, while one loaded
            // before that first call is overwritten by the embedded data.
            if (instance == null)
            {
                // The field is assigned before the load runs. If LoadDataFromConfig were to throw,
                // the cached controller would remain and later calls would return it without
                // trying the load again, leaving the table as it was.
                instance = new ElfDataController();
                // Always uses the embedded JSON, not the persistent file. Even when a file exists
                // at staticDataFilePath, the first GetInstance call fills the table from the
                // literal in LoadDataFromConfig.
                instance.LoadDataFromConfig();
            }
            // Same object on every call after the first, so state held through it is the static
            // table described above.
            return instance;
        }

        /// <summary>
        /// Replaces the shared table with JSON read from persistent storage at staticDataFilePath.
        /// GetInstance does not call this. A caller who wants file data to win must call it after
        /// the first GetInstance, because that first call loads the embedded table over anything
        /// already present. How a missing or unreadable file is reported depends on FileController,
        /// whose behaviour is not shown here.
        /// </summary>
        public void LoadDataFromFile()
        {
            // Whatever string the file controller returns is passed straight to the parser with no
            // check. The expected shape is the one used by the embedded table: a top-level object
            // with an allElfData array of entries.
            string jsonData = FileController.GetInstance().LoadJsonFromPersistentData(staticDataFilePath);
            // JsonUtility maps JSON keys onto ElfData fields by name. Keys absent from the text
            // leave the field at its default (0 for numbers, null for strings), and keys with no
            // matching field are ignored. The parsed result overwrites the static table even when
            // it holds fewer entries than before.
            data = JsonUtility.FromJson<AllElfData>(jsonData);
        }

        /// <summary>
        /// Fills the shared table from the JSON literal below, with no file or network access, so
        /// every run starts from the same definitions. GetInstance calls it once on first use.
        /// Calling it again later restores the built-in table after a LoadDataFromFile call has
        /// replaced it.
        /// </summary>
        public void LoadDataFromConfig()
        {
            // The literal holds 83 entries with typeId 0 through 82 in ascending order, so
            // position equals typeId here, although GetElfData scans and does not rely on that.
            // Each imagePath ends in the typeId padded to four digits: for example typeId 27 uses
            // elf_0027.png. When adding an entry, use the next id and keys spelled exactly like
            // the ElfData fields. Escape inner quotes, end each piece with the newline escape, and
            // put a comma after every entry except the last.
            string jsonData =
                "\n" +
                "{\n" +
                "  \"allElfData\": [\n" +
                "    {\n" +
                "      \"typeId\": 0,\n" +
                "      \"typeName\": \"貢丸國王\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0000.png\",\n" +
                "      \"life\": 6,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 0,\n" +
                "      \"intro\": \"見到國王還不下跪!\",\n" +
                "      \"skillInfo\": \"技能:王不見王，當攻擊敵方國王，直接擊殺他。\",\n" +
                "      \"skillFunc\": \"KingPower\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 1,\n" +
                "      \"typeName\": \"丸小子\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0001.png\",\n" +
                "      \"life\": 2,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 1,\n" +
                "      \"intro\": \"小子，千萬別小看他。\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 2,\n" +
                "      \"typeName\": \"醬汁丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0002.png\",\n" +
                "      \"life\": 1,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 1,\n" +
                "      \"intro\": \"會爆漿的丸子最好吃了\",\n" +
                "      \"skillInfo\": \"技能:陣亡後對周圍4格的敵人造成1點傷害\",\n" +
                "      \"skillFunc\": \"SauceBurst\",\n" +
                "      \"skillTrigger\": 2\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 3,\n" +
                "      \"typeName\": \"骷髏丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0003.png\",\n" +
                "      \"life\": 1,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 1,\n" +
                "      \"intro\": \"啊！骷髏頭，太可怕啦！\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 4,\n" +
                "      \"typeName\": \"傳教丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0004.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"上帝會引導我。\",\n" +
                "      \"skillInfo\": \"技能:當他達陣回滿生命並獲得+1/+1(僅限一次) \",\n" +
                "      \"skillFunc\": \"GodGuide\",\n" +
                "      \"skillTrigger\": 3\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 5,\n" +
                "      \"typeName\": \"小狗丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0005.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"汪！汪！汪！\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 6,\n" +
                "      \"typeName\": \"大肉丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0006.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"肉，都是肉。\",\n" +
                "      \"skillInfo\": \"技能:每次攻擊後恢復1點生命。\",\n" +
                "      \"skillFunc\": \"SelfRecoverLife\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 7,\n" +
                "      \"typeName\": \"見習巫醫\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0007.png\",\n" +
                "      \"life\": 2,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"據說他都用黑心的草藥來治病。\",\n" +
                "      \"skillInfo\": \"技能:每當他被召喚到場上，隨機恢復一名受傷友軍1點生命。\",\n" +
                "      \"skillFunc\": \"RandomSmallHeal\",\n" +
                "      \"skillTrigger\": 4\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 8,\n" +
                "      \"typeName\": \"鐵匠丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0008.png\",\n" +
                "      \"life\": 2,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"鏘！鏘！別妨礙他工作！\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 9,\n" +
                "      \"typeName\": \"跳跳丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0009.png\",\n" +
                "      \"life\": 1,\n" +
                "      \"attack\": 4,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"ㄉㄨㄞ！ㄉㄨㄞ！ㄉㄨㄞ！\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 10,\n" +
                "      \"typeName\": \"油頭丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0010.png\",\n" +
                "      \"life\": 2,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"欸，過來一下。\",\n" +
                "      \"skillInfo\": \"技能:每當他擊殺敵人，獲得+2攻擊\",\n" +
                "      \"skillFunc\": \"KillGrowAttack\",\n" +
                "      \"skillTrigger\": 5\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 11,\n" +
                "      \"typeName\": \"金寶丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0011.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"學校排名第幾？\",\n" +
                "      \"skillInfo\": \"技能:每當他被召喚到場上，逼隨機一名受傷友軍吃熱狗，恢復2點生命\",\n" +
                "      \"skillFunc\": \"RandomHotDogHeal\",\n" +
                "      \"skillTrigger\": 4\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 12,\n" +
                "      \"typeName\": \"怪獸丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0012.png\",\n" +
                "      \"life\": 4,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"小心，怪獸出沒！\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 13,\n" +
                "      \"typeName\": \"AI丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0013.png\",\n" +
                "      \"life\": 4,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"Hello！Hello！\",\n" +
                "      \"skillInfo\": \"技能:每當他攻擊後，獲得攻擊力+1\",\n" +
                "      \"skillFunc\": \"AIGrow\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 14,\n" +
                "      \"typeName\": \"貢丸訓練師\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0014.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"還在偷懶？趕快訓練！\",\n" +
                "      \"skillInfo\": \"技能:每當他被召喚到場上，隨機賦予一名場上友軍+2攻擊(持續3回合)\",\n" +
                "      \"skillFunc\": \"RandomTrainingBuff\",\n" +
                "      \"skillTrigger\": 4\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 15,\n" +
                "      \"typeName\": \"開口笑\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0015.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"哈哈！哈哈哈！哈！哈！\",\n" +
                "      \"skillInfo\": \"技能:當他陣亡後，周圍(8格)友軍獲得+1攻擊\",\n" +
                "      \"skillFunc\": \"AllNeighboursAttackBuff\",\n" +
                "      \"skillTrigger\": 2\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 16,\n" +
                "      \"typeName\": \"貢丸秘術師\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0016.png\",\n" +
                "      \"life\": 4,\n" +
                "      \"attack\": 5,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"別怕...他是面惡心善\",\n" +
                "      \"skillInfo\": \"技能:每次攻擊敵人後對你的國王造成2點傷害\",\n" +
                "      \"skillFunc\": \"DarkMagic\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 17,\n" +
                "      \"typeName\": \"勇士丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0017.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 4,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"他冬天穿短袖，你敢說你比他勇？\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 18,\n" +
                "      \"typeName\": \"刺客丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0018.png\",\n" +
                "      \"life\": 1,\n" +
                "      \"attack\": 4,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"噓！他在執行任務，別跟他說話。\",\n" +
                "      \"skillInfo\": \"技能:當他攻擊國王時，直接擊殺國王\",\n" +
                "      \"skillFunc\": \"DarkKill\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 19,\n" +
                "      \"typeName\": \"雪人丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0019.png\",\n" +
                "      \"life\": 5,\n" +
                "      \"attack\": 4,\n" +
                "      \"consume\": 4,\n" +
                "      \"intro\": \"打雪仗，堆雪人最好玩了！\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 20,\n" +
                "      \"typeName\": \"大盾丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0020.png\",\n" +
                "      \"life\": 8,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 4,\n" +
                "      \"intro\": \"守護一切，是他的使命！\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 21,\n" +
                "      \"typeName\": \"貢丸冒險者\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0021.png\",\n" +
                "      \"life\": 5,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 4,\n" +
                "      \"intro\": \"準備開始冒險！\",\n" +
                "      \"skillInfo\": \"技能:當他達陣，獲得+1/+1(僅限一次)\",\n" +
                "      \"skillFunc\": \"AdventureFinished\",\n" +
                "      \"skillTrigger\": 3\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 22,\n" +
                "      \"typeName\": \"野人丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0022.png\",\n" +
                "      \"life\": 2,\n" +
                "      \"attack\": 5,\n" +
                "      \"consume\": 4,\n" +
                "      \"intro\": \"從河裡現撈的魚，是他的最愛。\",\n" +
                "      \"skillInfo\": \"技能:當他擊殺敵人後，獲得+3攻擊(僅一次)\",\n" +
                "      \"skillFunc\": \"WildBlood\",\n" +
                "      \"skillTrigger\": 5\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 23,\n" +
                "      \"typeName\": \"聖光之丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0023.png\",\n" +
                "      \"life\": 5,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 4,\n" +
                "      \"intro\": \"就是那個光！\",\n" +
                "      \"skillInfo\": \"技能:當他陣亡後，全體友軍生命回滿。\",\n" +
                "      \"skillFunc\": \"BigSaintLight\",\n" +
                "      \"skillTrigger\": 2\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 24,\n" +
                "      \"typeName\": \"吸血鬼丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0024.png\",\n" +
                "      \"life\": 4,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 4,\n" +
                "      \"intro\": \"小心你的脖子囉！\",\n" +
                "      \"skillInfo\": \"技能:每次攻擊恢復2點生命\",\n" +
                "      \"skillFunc\": \"EatBlood\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 25,\n" +
                "      \"typeName\": \"醫師丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0025.png\",\n" +
                "      \"life\": 6,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 4,\n" +
                "      \"intro\": \"快！這個直接電死！\",\n" +
                "      \"skillInfo\": \"技能:每當他被召喚到場上，隨機恢復一名受傷友軍2點生命\",\n" +
                "      \"skillFunc\": \"BigHeal\",\n" +
                "      \"skillTrigger\": 4\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 26,\n" +
                "      \"typeName\": \"搖滾丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0026.png\",\n" +
                "      \"life\": 4,\n" +
                "      \"attack\": 6,\n" +
                "      \"consume\": 5,\n" +
                "      \"intro\": \"Rock and roll！\",\n" +
                "      \"skillInfo\": \"技能:當他被召喚到場上，附近八格友軍獲得+1攻擊(持續3回合)\",\n" +
                "      \"skillFunc\": \"RockAndRoll\",\n" +
                "      \"skillTrigger\": 4\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 27,\n" +
                "      \"typeName\": \"水元素丸子\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0027.png\",\n" +
                "      \"life\": 6,\n" +
                "      \"attack\": 6,\n" +
                "      \"consume\": 5,\n" +
                "      \"intro\": \"咕嚕！咕嚕！咕嚕！\",\n" +
                "      \"skillInfo\": \"技能:他的攻擊總是等同於生命\",\n" +
                "      \"skillFunc\": \"WaterMana\",\n" +
                "      \"skillTrigger\": 6\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 28,\n" +
                "      \"typeName\": \"苦行和尚\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0028.png\",\n" +
                "      \"life\": 7,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 5,\n" +
                "      \"intro\": \"回頭是岸。\",\n" +
                "      \"skillInfo\": \"技能:每當他達陣，其他全部友軍生命回滿。\",\n" +
                "      \"skillFunc\": \"PainTravel\",\n" +
                "      \"skillTrigger\": 3\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 29,\n" +
                "      \"typeName\": \"貢丸改造大師\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0029.png\",\n" +
                "      \"life\": 5,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 5,\n" +
                "      \"intro\": \"啊哈！讓我來改造改造！\",\n" +
                "      \"skillInfo\": \"技能:每當他被召喚到場上，隨機一名場上友軍(不含國王)獲得+1/+1\",\n" +
                "      \"skillFunc\": \"ChangeBall\",\n" +
                "      \"skillTrigger\": 4\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 30,\n" +
                "      \"typeName\": \"肥宅丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0030.png\",\n" +
                "      \"life\": 10,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 5,\n" +
                "      \"intro\": \"再來一份雞腿便當。\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 31,\n" +
                "      \"typeName\": \"虎丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0031.png\",\n" +
                "      \"life\": 9,\n" +
                "      \"attack\": 4,\n" +
                "      \"consume\": 6,\n" +
                "      \"intro\": \"吼！吼！\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 32,\n" +
                "      \"typeName\": \"魔菇法師\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0032.png\",\n" +
                "      \"life\": 7,\n" +
                "      \"attack\": 5,\n" +
                "      \"consume\": 6,\n" +
                "      \"intro\": \"他是長得像香菇的貢丸\",\n" +
                "      \"skillInfo\": \"技能:每當他召喚到戰場，對周圍(8格)敵人造成1點傷害。\",\n" +
                "      \"skillFunc\": \"MagicExplosion\",\n" +
                "      \"skillTrigger\": 4\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 33,\n" +
                "      \"typeName\": \"瘋狂炸彈丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0033.png\",\n" +
                "      \"life\": 6,\n" +
                "      \"attack\": 5,\n" +
                "      \"consume\": 6,\n" +
                "      \"intro\": \"小心，別靠近他！\",\n" +
                "      \"skillInfo\": \"技能:陣亡後對周圍(8格)敵人造成2點傷害\",\n" +
                "      \"skillFunc\": \"DeadBomb\",\n" +
                "      \"skillTrigger\": 2\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 34,\n" +
                "      \"typeName\": \"鯊魚丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0034.png\",\n" +
                "      \"life\": 8,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 6,\n" +
                "      \"intro\": \"那副眼鏡是有人丟到海裡的。\",\n" +
                "      \"skillInfo\": \"技能:攻擊敵人後，若敵人生命小於2點(含)，回頭咬殺並摧毀敵人。\",\n" +
                "      \"skillFunc\": \"BloodBite\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 35,\n" +
                "      \"typeName\": \"關刀丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0035.png\",\n" +
                "      \"life\": 8,\n" +
                "      \"attack\": 4,\n" +
                "      \"consume\": 7,\n" +
                "      \"intro\": \"看到他的頭髮了沒，這才是時髦\",\n" +
                "      \"skillInfo\": \"技能:攻擊後同時對周圍敵人造成1點傷害。\",\n" +
                "      \"skillFunc\": \"XDAttack\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 36,\n" +
                "      \"typeName\": \"石拳魔丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0036.png\",\n" +
                "      \"life\": 11,\n" +
                "      \"attack\": 4,\n" +
                "      \"consume\": 7,\n" +
                "      \"intro\": \"我想要吃...石頭。\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 37,\n" +
                "      \"typeName\": \"白鯨丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0037.png\",\n" +
                "      \"life\": 13,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 7,\n" +
                "      \"intro\": \"有沒有看過白鯨記啊\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 38,\n" +
                "      \"typeName\": \"花枝丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0038.png\",\n" +
                "      \"life\": 1,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 1,\n" +
                "      \"intro\": \"是花枝，不是魷魚。\",\n" +
                "      \"skillInfo\": \"技能:每次攻擊敵人後獲得+1生命\",\n" +
                "      \"skillFunc\": \"AttackGrowLife\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 39,\n" +
                "      \"typeName\": \"針球丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0039.png\",\n" +
                "      \"life\": 1,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 1,\n" +
                "      \"intro\": \"小心，不要刺到手。\",\n" +
                "      \"skillInfo\": \"技能:每當他召喚到場上，對一名隨機友軍造成1點傷害。\",\n" +
                "      \"skillFunc\": \"HurtAlliance\",\n" +
                "      \"skillTrigger\": 4\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 40,\n" +
                "      \"typeName\": \"綠帽小子\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0040.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 1,\n" +
                "      \"intro\": \"綠光罩頂。\",\n" +
                "      \"skillInfo\": \"技能:每當他召喚到場上，對自己造成兩點傷害。\",\n" +
                "      \"skillFunc\": \"HurtSelfMore\",\n" +
                "      \"skillTrigger\": 4\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 41,\n" +
                "      \"typeName\": \"泡泡丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0041.png\",\n" +
                "      \"life\": 1,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 1,\n" +
                "      \"intro\": \"這些泡泡，一碰就破掉了。\",\n" +
                "      \"skillInfo\": \"技能:攻擊敵人後自爆，對周圍(4格)敵人造成1點傷害\",\n" +
                "      \"skillFunc\": \"BubbleExplosion\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 42,\n" +
                "      \"typeName\": \"水滴丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0042.png\",\n" +
                "      \"life\": 2,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 1,\n" +
                "      \"intro\": \"請珍惜水資源。\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 43,\n" +
                "      \"typeName\": \"黑帽小子\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0043.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"沒錯，這傢伙是個駭客。\",\n" +
                "      \"skillInfo\": \"技能:每當他攻擊敵人後，同時對敵方國王造成同等傷害。\",\n" +
                "      \"skillFunc\": \"HackAttack\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 44,\n" +
                "      \"typeName\": \"屁屁丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0044.png\",\n" +
                "      \"life\": 2,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"臭臭Der。\",\n" +
                "      \"skillInfo\": \"技能:每當他召喚到戰場，對周圍(8格)所有單位造成1點傷害。\",\n" +
                "      \"skillFunc\": \"FartExplosion\",\n" +
                "      \"skillTrigger\": 4\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 45,\n" +
                "      \"typeName\": \"吉娃娃丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0045.png\",\n" +
                "      \"life\": 2,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"地球是吉娃娃的殖民地。\",\n" +
                "      \"skillInfo\": \"技能:當牠陣亡後，恢復一名場上的受傷友軍2點生命。\",\n" +
                "      \"skillFunc\": \"DogLove\",\n" +
                "      \"skillTrigger\": 2\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 46,\n" +
                "      \"typeName\": \"寶寶丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0046.png\",\n" +
                "      \"life\": 2,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"我要喝ㄋㄟㄋㄟ。\",\n" +
                "      \"skillInfo\": \"技能:每次攻擊後，獲得+1/+1。\",\n" +
                "      \"skillFunc\": \"BabyGrow\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 47,\n" +
                "      \"typeName\": \"蝸牛丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0047.png\",\n" +
                "      \"life\": 4,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"慢慢走比較快。\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 48,\n" +
                "      \"typeName\": \"青蛙丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0048.png\",\n" +
                "      \"life\": 2,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"呱！呱！呱！\",\n" +
                "      \"skillInfo\": \"技能:當他達陣時，獲得+1/+2(僅一次)\",\n" +
                "      \"skillFunc\": \"FrogGrow\",\n" +
                "      \"skillTrigger\": 3\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 49,\n" +
                "      \"typeName\": \"京巴狗丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0049.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"汪！汪！汪！\",\n" +
                "      \"skillInfo\": \"技能:攻擊敵人後，其他友軍生命回復1點。(僅一次)\",\n" +
                "      \"skillFunc\": \"StupidDogHeal\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 50,\n" +
                "      \"typeName\": \"蛋蛋丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0050.png\",\n" +
                "      \"life\": 2,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"注意！這雞蛋是有機的。\",\n" +
                "      \"skillInfo\": \"技能:陣亡後對周圍(8格)敵人造成1點傷害\",\n" +
                "      \"skillFunc\": \"EggExplosion\",\n" +
                "      \"skillTrigger\": 2\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 51,\n" +
                "      \"typeName\": \"酷貓丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0051.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"看什麼看？喵！\",\n" +
                "      \"skillInfo\": \"技能:每當牠擊殺敵人，獲得+2攻擊\",\n" +
                "      \"skillFunc\": \"CoolCatGrow\",\n" +
                "      \"skillTrigger\": 5\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 52,\n" +
                "      \"typeName\": \"尖尖嘴鳥丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0052.png\",\n" +
                "      \"life\": 2,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 2,\n" +
                "      \"intro\": \"啾啾啾！\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 53,\n" +
                "      \"typeName\": \"魔法貢丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0053.png\",\n" +
                "      \"life\": 4,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"手機遊戲真他X無聊\",\n" +
                "      \"skillInfo\": \"技能:每次攻擊敵人後，隨機一名場上友軍恢復1點生命。\",\n" +
                "      \"skillFunc\": \"AttackRandomHeal\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 54,\n" +
                "      \"typeName\": \"藍黑劍士\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0054.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"噓\",\n" +
                "      \"skillInfo\": \"技能:當他生命只剩1點時，他的攻擊可直接摧毀敵人\",\n" +
                "      \"skillFunc\": \"BlueBlackSword\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 55,\n" +
                "      \"typeName\": \"小精靈丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0055.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"其實是長了翅膀的土豆。\",\n" +
                "      \"skillInfo\": \"技能:每當他達陣後，生命回滿。\",\n" +
                "      \"skillFunc\": \"TouchdownRecovery\",\n" +
                "      \"skillTrigger\": 3\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 56,\n" +
                "      \"typeName\": \"沖天炮丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0056.png\",\n" +
                "      \"life\": 2,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"咻咻咻！\",\n" +
                "      \"skillInfo\": \"技能:陣亡後，對場上一名隨機敵人造成2點傷害。\",\n" +
                "      \"skillFunc\": \"RushBomb\",\n" +
                "      \"skillTrigger\": 2\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 57,\n" +
                "      \"typeName\": \"好運豬丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0057.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"天阿！太幸運了吧！\",\n" +
                "      \"skillInfo\": \"技能:召喚上場後，讓你一整天都好運。\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 58,\n" +
                "      \"typeName\": \"金毛鼠\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0058.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"小心，那些毛可是很刺的。\",\n" +
                "      \"skillInfo\": \"技能:達陣後，對場上隨機3名敵人造成1點傷害。(僅一次)\",\n" +
                "      \"skillFunc\": \"GoldHair\",\n" +
                "      \"skillTrigger\": 3\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 59,\n" +
                "      \"typeName\": \"偵察丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0059.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"沒有貢丸能逃得過他那雙眼，沒有。\",\n" +
                "      \"skillInfo\": \"技能:達陣後，場上其他全部友軍獲得+1攻擊(僅一次)\",\n" +
                "      \"skillFunc\": \"ScoutMap\",\n" +
                "      \"skillTrigger\": 3\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 60,\n" +
                "      \"typeName\": \"籃球丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0060.png\",\n" +
                "      \"life\": 5,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"想來場3對3鬥牛嗎？告訴你，我不想。\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 61,\n" +
                "      \"typeName\": \"漢堡丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0061.png\",\n" +
                "      \"life\": 5,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"不准吃！這是獻給國王陛下的漢堡。\",\n" +
                "      \"skillInfo\": \"技能:陣亡後，你的國王恢復3點生命。\",\n" +
                "      \"skillFunc\": \"HanburgerHeal\",\n" +
                "      \"skillTrigger\": 2\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 62,\n" +
                "      \"typeName\": \"慣老闆\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0062.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"看什麼看？還不快做事。\",\n" +
                "      \"skillInfo\": \"技能:召喚上場後，隨機對一名場上友軍造成3點傷害，自身生命+3(僅一次)\",\n" +
                "      \"skillFunc\": \"BloodWork\",\n" +
                "      \"skillTrigger\": 4\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 63,\n" +
                "      \"typeName\": \"拳擊手丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0063.png\",\n" +
                "      \"life\": 6,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 4,\n" +
                "      \"intro\": \"想飛嗎？給他揍一拳就行了。\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 64,\n" +
                "      \"typeName\": \"忍者丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0064.png\",\n" +
                "      \"life\": 4,\n" +
                "      \"attack\": 4,\n" +
                "      \"consume\": 4,\n" +
                "      \"intro\": \"要忘記，什麼是自己。\",\n" +
                "      \"skillInfo\": \"技能:達陣後，對敵方國王造成2點傷害。(僅一次)\",\n" +
                "      \"skillFunc\": \"NinjaKill\",\n" +
                "      \"skillTrigger\": 3\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 65,\n" +
                "      \"typeName\": \"火焰丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0065.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 4,\n" +
                "      \"intro\": \"燒燒燒。\",\n" +
                "      \"skillInfo\": \"技能:每次攻擊敵人後，獲得+1/+1。\",\n" +
                "      \"skillFunc\": \"FireGrow\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 66,\n" +
                "      \"typeName\": \"樹人丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0066.png\",\n" +
                "      \"life\": 6,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 4,\n" +
                "      \"intro\": \"偷偷告訴你，國王喜歡在樹下玩耍。\",\n" +
                "      \"skillInfo\": \"技能:當他被召喚到國王前方時，恢復國王與自身1點生命。\",\n" +
                "      \"skillFunc\": \"TreeManHeal\",\n" +
                "      \"skillTrigger\": 4\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 67,\n" +
                "      \"typeName\": \"希特勒丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0067.png\",\n" +
                "      \"life\": 5,\n" +
                "      \"attack\": 5,\n" +
                "      \"consume\": 4,\n" +
                "      \"intro\": \"今天猶是德意的一天。\",\n" +
                "      \"skillInfo\": \"技能:當他陣亡後，我方國王受到2點傷害，敵方國王獲得+1/+1。\",\n" +
                "      \"skillFunc\": \"HitlerMind\",\n" +
                "      \"skillTrigger\": 2\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 68,\n" +
                "      \"typeName\": \"殭屍丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0068.png\",\n" +
                "      \"life\": 5,\n" +
                "      \"attack\": 2,\n" +
                "      \"consume\": 4,\n" +
                "      \"intro\": \"停止呼吸！\",\n" +
                "      \"skillInfo\": \"技能:當他受傷時攻擊敵人，自身生命回滿。(僅一次)\",\n" +
                "      \"skillFunc\": \"ZombieHeal\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 69,\n" +
                "      \"typeName\": \"天使丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0069.png\",\n" +
                "      \"life\": 6,\n" +
                "      \"attack\": 1,\n" +
                "      \"consume\": 4,\n" +
                "      \"intro\": \"天使的祝福是不分你我的。\",\n" +
                "      \"skillInfo\": \"技能:當他滿血召喚上場後，場上所有單位生命回復1點。\",\n" +
                "      \"skillFunc\": \"AngelHeal\",\n" +
                "      \"skillTrigger\": 4\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 70,\n" +
                "      \"typeName\": \"幽靈丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0070.png\",\n" +
                "      \"life\": 6,\n" +
                "      \"attack\": 4,\n" +
                "      \"consume\": 5,\n" +
                "      \"intro\": \"OMG，嚇屎人！\",\n" +
                "      \"skillInfo\": \"技能:擊殺敵人後，對周圍8格的敵人造成1點傷害。(僅一次)\",\n" +
                "      \"skillFunc\": \"GhostKill\",\n" +
                "      \"skillTrigger\": 5\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 71,\n" +
                "      \"typeName\": \"北風丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0071.png\",\n" +
                "      \"life\": 5,\n" +
                "      \"attack\": 5,\n" +
                "      \"consume\": 5,\n" +
                "      \"intro\": \"天這麼黑，風這麼大。\",\n" +
                "      \"skillInfo\": \"技能:擊殺敵人後，獲得+1/+1。(僅一次)\",\n" +
                "      \"skillFunc\": \"NorthWindGrow\",\n" +
                "      \"skillTrigger\": 5\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 72,\n" +
                "      \"typeName\": \"太陽丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0072.png\",\n" +
                "      \"life\": 5,\n" +
                "      \"attack\": 5,\n" +
                "      \"consume\": 5,\n" +
                "      \"intro\": \"媽呀！熱死人了。\",\n" +
                "      \"skillInfo\": \"技能:當他達陣後，我方場上所有單位攻擊+1，持續3回合。\",\n" +
                "      \"skillFunc\": \"SunRiseBuff\",\n" +
                "      \"skillTrigger\": 3\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 73,\n" +
                "      \"typeName\": \"魚人丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0073.png\",\n" +
                "      \"life\": 6,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 5,\n" +
                "      \"intro\": \"聽說牠認識人魚公主。\",\n" +
                "      \"skillInfo\": \"技能:達陣後獲得+2/+2，持續5回合。\",\n" +
                "      \"skillFunc\": \"FisherManBuff\",\n" +
                "      \"skillTrigger\": 3\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 74,\n" +
                "      \"typeName\": \"熊熊丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0074.png\",\n" +
                "      \"life\": 6,\n" +
                "      \"attack\": 5,\n" +
                "      \"consume\": 5,\n" +
                "      \"intro\": \"發呆是牠的專長。\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 75,\n" +
                "      \"typeName\": \"大斧丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0075.png\",\n" +
                "      \"life\": 8,\n" +
                "      \"attack\": 6,\n" +
                "      \"consume\": 6,\n" +
                "      \"intro\": \"那把斧頭可不是鬧著玩的\",\n" +
                "      \"skillInfo\": \"技能:每次攻擊後，攻擊-1，最低降到1。\",\n" +
                "      \"skillFunc\": \"AxeWeak\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 76,\n" +
                "      \"typeName\": \"獅子丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0076.png\",\n" +
                "      \"life\": 6,\n" +
                "      \"attack\": 5,\n" +
                "      \"consume\": 6,\n" +
                "      \"intro\": \"牠最喜歡吃肉了。\",\n" +
                "      \"skillInfo\": \"技能:擊殺敵人後，獲得+3攻擊，持續3回合。\",\n" +
                "      \"skillFunc\": \"LionBuff\",\n" +
                "      \"skillTrigger\": 5\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 77,\n" +
                "      \"typeName\": \"雙頭丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0077.png\",\n" +
                "      \"life\": 8,\n" +
                "      \"attack\": 4,\n" +
                "      \"consume\": 6,\n" +
                "      \"intro\": \"剪刀、石頭、布，我贏了！\",\n" +
                "      \"skillInfo\": \"技能:陣亡後，隨機一名場上友軍獲得+2攻擊。\",\n" +
                "      \"skillFunc\": \"MadHeadBuff\",\n" +
                "      \"skillTrigger\": 2\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 78,\n" +
                "      \"typeName\": \"章魚丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0078.png\",\n" +
                "      \"life\": 6,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 6,\n" +
                "      \"intro\": \"是章魚丸，不是章魚燒。\",\n" +
                "      \"skillInfo\": \"技能:攻擊敵人後，若敵人攻擊低於2(含)，摧毀他。\",\n" +
                "      \"skillFunc\": \"TakoKill\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 79,\n" +
                "      \"typeName\": \"牛魔丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0079.png\",\n" +
                "      \"life\": 10,\n" +
                "      \"attack\": 5,\n" +
                "      \"consume\": 7,\n" +
                "      \"intro\": \"記住！絕對不要在牠面前提到沙茶醬\",\n" +
                "      \"skillInfo\": \"技能:無\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 80,\n" +
                "      \"typeName\": \"直升機丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0080.png\",\n" +
                "      \"life\": 6,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 7,\n" +
                "      \"intro\": \"起飛！\",\n" +
                "      \"skillInfo\": \"技能:攻擊後對周圍(8格)敵人造成3點傷害。(僅一次)\",\n" +
                "      \"skillFunc\": \"HelicopterBomb\",\n" +
                "      \"skillTrigger\": 1\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 81,\n" +
                "      \"typeName\": \"福氣豬丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0081.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"來了，來了，福氣來了。\",\n" +
                "      \"skillInfo\": \"技能:召喚上場後，小福星守護你一整天。\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    },\n" +
                "    {\n" +
                "      \"typeId\": 82,\n" +
                "      \"typeName\": \"發財豬丸\",\n" +
                "      \"imagePath\": \"Assets/BallBear/Image/Common/Elf/elf_0082.png\",\n" +
                "      \"life\": 3,\n" +
                "      \"attack\": 3,\n" +
                "      \"consume\": 3,\n" +
                "      \"intro\": \"好煩，這麼多錢該怎麼花。\",\n" +
                "      \"skillInfo\": \"技能:召喚上場後，今天你會發大財。\",\n" +
                "      \"skillFunc\": \"\",\n" +
                "      \"skillTrigger\": 0\n" +
                "    }\n" +
                "  ]\n" +
                "}\n";
            // Parses the literal into a fresh AllElfData and replaces the shared table. In this
            // table life runs from 1 to 13, attack from 1 to 6, and consume from 0 to 7, with
            // typeId 0 the only entry costing 0. skillTrigger runs from 0 to 6. An empty skillFunc
            // appears exactly on the entries whose skillTrigger is 0, and every other entry names
            // a function. Keep that pairing when editing.
            data = JsonUtility.FromJson<AllElfData>(jsonData);
        }

        /// <summary>
        /// Exposes the whole table for callers that need to walk every definition, for example to
        /// list them all.
        /// </summary>
        public ElfData[] GetAllElfData()
        {
            // Returns the stored array itself, since an array is a reference type and nothing is
            // copied here. Assigning to a slot, or changing an element's fields through this
            // reference, alters the table that GetElfData and every other caller read afterwards.
            // GetElfData is different: it hands out a Clone of the entry instead of the stored
            // element. If no load has run, this line throws NullReferenceException.
            return data.allElfData;
        }

        /// <summary>
        /// Looks up one definition by its typeId. It returns what Clone gives for the first
        /// matching entry, or null when no entry carries that id.
        /// </summary>
        public ElfData GetElfData(int typeId)
        {
            // Linear scan over the current table, so the cost grows with the number of entries.
            // With the embedded table, typeId 0 matches on the first comparison and typeId 82 only
            // on the 83rd. It reads the array length on each pass, so it works with a table of any
            // size loaded from file, including an empty one, which falls straight through to
            // return null.
            for (int a = 0; a < data.allElfData.Length; a++)
            {
                // The first match wins. If a file table repeated an id, the later duplicates would
                // never come back from this method, even though GetAllElfData would still list
                // them.
                if (data.allElfData[a].typeId == typeId)
                {
                    // Clone returns object, hence the cast. The caller receives the clone rather
                    // than the array element. How deep that copy goes is decided by ElfData's
                    // Clone, which is defined outside this class.
                    return (ElfData)data.allElfData[a].Clone();
                }
            }
            // Reached when no entry has the requested id. With the embedded table that happens for
            // any value outside 0 to 82, such as -1 or 83. Callers must check for null before
            // using the result; GetAttributeValue does not.
            return null;
        }

        /// <summary>
        /// Returns one numeric stat of a definition, selected by the Attribute value. Only Life and
        /// Attack read the table; every other value returns 0 without touching it. For example,
        /// asking for Life of typeId 20 gives 8 and Attack of the same id gives 1, taken from the
        /// embedded entry.
        /// </summary>
        public int GetAttributeValue(Attribute attribute, int typeId)
        {
            // Each case that reads a stat performs its own full GetElfData call, scan plus Clone.
            // Fetching both life and attack for one piece therefore searches the table twice.
            switch (attribute)
            {
                // The lookup result is dereferenced directly. An id with no entry, such as 83 with
                // the embedded table, throws NullReferenceException here instead of returning 0.
                // Worked case: typeId 37 scans 38 entries, clones the match and returns its life
                // of 13.
                case Attribute.Life: return GetElfData(typeId).life;
                // Same path as Life but reads attack. Worked case: typeId 26 returns 6, and typeId
                // 75 also returns 6. An unknown id throws for the same reason as the Life case.
                case Attribute.Attack: return GetElfData(typeId).attack;
                // None has no statement of its own and shares the default branch, so it returns 0
                // without looking up the typeId. An invalid id passed with None therefore raises
                // no error.
                case Attribute.None:
                // Catches None and any other Attribute value, including integers cast to the enum.
                // Every life and attack in the embedded table is at least 1, so a 0 from this
                // method with that table means the attribute was not Life or Attack. A table
                // loaded from file could hold real zero stats, and then the two cases can no
                // longer be told apart by the result.
                default: return 0;
            }
        }
    }
}
