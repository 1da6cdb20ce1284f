/*
 * Implements a 64-bit Feistel block cipher with key-dependent sub-keys and S-boxes, and uses it to
 * encrypt or decrypt byte arrays in place in cipher block chaining mode. The constructor copies
 * static starting tables into per-instance arrays, mixes the key into the sub-keys, and then
 * replaces every sub-key and S-box entry through a chain of EncryptBlock calls. EncryptBytes and
 * DecryptBytes pack each 8 bytes into a Block with storeBytes, chain it with the previous cipher
 * text, run the block function and write the result back with restoreBytes. The tables and
 * initVector are set only during construction, so encryption and decryption must use engines built
 * from the same key and the same constructor mode. ConnectionInfo is a separate immutable holder
 * for a key, a user and a host string.
 */
using System;
using System.Collections.Generic;

namespace Cysavan.Net.Internal.Cryptography
{
    /// <summary>
    /// Blowfish-style block cipher.  Provides methods to encrypt and decrypt
    /// byte arrays.
    /// </summary>
    public class BlockCipher
    {
        #region Constructor

        /// <summary>
        /// Constructor for the cipher engine.  In initialization, the key
        /// is mixed into the sub-keys and the S-boxes.
        /// </summary>
        /// <param name="key">Key with which the engine work</param>
        /// <param name="colorType">Mode</param>
        public BlockCipher(byte[] key, ColorType colorType)
        {
            //the mode value seeds the initial chaining vector
            initVector = new Block((uint)colorType, 0);

            //key length
            uint lenKey = (uint)key.Length;

            //only the first 56 bytes of the key are used
            if (lenKey > 56)
            {
                // Longer keys are cut to 56 bytes, and shorter ones are repeated by the wrap logic
                // below, so lenKey is also the wrap point. For example, a 60-byte key gives lenKey
                // = 56 and its last four bytes are ignored.
                lenKey = 56;
            }

            //copy the key to a separate array
            byte[] tempKey = new byte[56];
            // Only the first lenKey bytes of tempKey are filled. The zero bytes after them are
            // never read, because the reading loop goes back to index 0 when it reaches lenKey.
            for (uint i = 0; i < lenKey; i++)
            {
                tempKey[i] = key[i];
            }

            //load the initial sub-keys and S-boxes
            InitialSubKeys.CopyTo(subKeys, 0);
            // CopyTo copies the values into this instance's own arrays. The key schedule below
            // therefore rewrites only per-instance state, and every new engine starts from the
            // same static tables.
            for (uint i = 0; i < InitialSBoxes.Length; i++)
            {
                InitialSBoxes[i].CopyTo(sBoxes[i], 0);
            }

            //start of key processing
            uint data = 0;
            // dataPos and keyPos advance together and both reset at lenKey, so the key is read
            // cyclically. A null key already fails at key.Length. An empty key gives lenKey = 0,
            // so the reset never fires, keyPos runs past the 56-byte tempKey, and an
            // IndexOutOfRangeException is thrown.
            int dataPos = 0;
            int keyPos = 0;

            //mix the key into the 18 sub-keys
            for (uint i = 0; i < 18; i++)
            {
                //collect 32 bits of the key
                data = 0;
                // Builds one big-endian 32-bit word from four consecutive key bytes, with the
                // first byte ending in the top 8 bits after the shifts. With a 5-byte key k0..k4,
                // word 0 is k0k1k2k3, word 1 is k4k0k1k2 and word 2 is k3k4k0k1, continuing across
                // all 18 words.
                for (int k = 4; k > 0; k--)
                {
                    data <<= 8;
                    data |= tempKey[keyPos];
                    
                    keyPos++;
                    dataPos++;

                    if (dataPos == lenKey)
                    {
                        dataPos = 0;
                        keyPos = 0;
                    }
                }

                //xor the 32 key bits with the sub-key
                subKeys[i] = subKeys[i] ^ data;
            }
            
            //replace sub-keys and S-boxes by repeated encryption
            Block tempChar = new Block(0, 0);

            // Starting from an all-zero block, each EncryptBlock call encrypts the previous call's
            // output using the tables as they stand at that moment. The 9 results fill sub-keys
            // 0..17 in pairs. The order matters: each replaced entry changes every later
            // encryption, so reordering these loops gives different tables and different cipher
            // text.
            for (uint i = 0; i < 18; i+=2)
            {
                EncryptBlock(ref tempChar);
                subKeys[i] = tempChar.Left;
                subKeys[i+1] = tempChar.Right;
            }
            // The same chain continues into the S-boxes, with 128 encryptions per box and 512 in
            // all. Each encryption writes two adjacent entries, so all 4 × 256 entries are
            // replaced.
            for (uint i = 0; i < 4; i++)
            {
                for (int k = 0; k < 256; k+=2)
                {
                    EncryptBlock(ref tempChar);
                    sBoxes[i][k] = tempChar.Left;
                    sBoxes[i][k + 1] = tempChar.Right;
                }
            }
        }
        #endregion
        #region Enumeration

        /// <summary>
        /// Cipher modes
        /// </summary>
        public enum ColorType
        {
            /// <summary>
            /// Electronic code book
            /// </summary>
            Ecb = 0,

            /// <summary>
            /// Cipher block chaining
            /// </summary>
            Cbc = 1,

            /// <summary>
            /// Cipher feedback
            /// </summary>
            Cfb = 2
        };
        #endregion
        #region Public Methods

        /// <summary>
        /// Byte array encryption using secret key.
        /// </summary>
        /// <param name="bytes">Bytes to encrypt</param>
        /// <param name="len">Length of the bytes</param>
        /// <param name="colorType">Mode. Only Cbc processes the data</param>
        public void EncryptBytes(byte[] bytes, long len, ColorType colorType)
        {
            // dataz is reused for every block. storeBytes overwrites both halves before each use,
            // so this zero value is never encrypted.
            Block dataz = new Block();

            // Only Cbc is handled; for Ecb or Cfb the array is left unchanged. The chaining vector
            // comes from the mode given to the constructor, not from this argument. So with an
            // engine built with Cbc the first block is XORed with (1, 0), and with one built with
            // Ecb it is XORed with (0, 0).
            if (colorType == ColorType.Cbc)
            {
                // newPos is the byte offset of the current block, and len counts the bytes still
                // to process, so only whole 8-byte blocks are encrypted. For example, len = 20
                // processes offsets 0 and 8 and leaves bytes 16..19 as they were, while a len of 7
                // or less does nothing. If len goes beyond bytes.Length, storeBytes reads past the
                // array end and throws IndexOutOfRangeException.
                uint newPos = 0;

                //initial chaining vector
                Block lvect = new Block(initVector);

                //process 64 bits (8 bytes) at a time
                while (len >= 8)
                {
                    //read the next block of plain text
                    storeBytes(bytes, ref dataz, newPos);

                    //chain with the previous result
                    dataz.XorWith(lvect);

                    //encrypt the block
                    EncryptBlock(ref dataz);

                    //put the bytes back into the plain text
                    lvect = dataz;
                    // Each cipher text block overwrites its plaintext in place and is also kept in
                    // lvect as a struct copy, to be XORed into the next plaintext block. As a
                    // result, a change in one plaintext block alters every later cipher text
                    // block.
                    restoreBytes(dataz, bytes, newPos);

                    //next pos
                    newPos += 8;
                    len -= 8;
                }
            }
        }

        /// <summary>
        /// Byte array decryption using secret key.
        /// </summary>
        /// <param name="bytes">Bytes to decrypt</param>
        /// <param name="len">Length of the bytes</param>
        /// <param name="colorType">Mode. Only Cbc processes the data</param>
        public void DecryptBytes(byte[] bytes, long len, ColorType colorType)
        {
            // Walks the blocks the same way as EncryptBytes, but applies DecryptBlock first and
            // the XOR after it. The engine must be built from the same key and constructor mode as
            // the encrypting one, so that the sub-keys, S-boxes and initVector match.
            Block dataz = new Block(0, 0);

            if (colorType == ColorType.Cbc)
            {
                //initial chaining vector
                Block lvect = new Block(initVector);

                //process 64 bits (8 bytes) at a time
                uint newPos = 0;
                // Inside the loop the cipher text is copied to lvect2 before DecryptBlock changes
                // dataz through ref; because Block is a struct, the copy is independent. That copy
                // becomes the next chaining value, since each decrypted block is XORed with the
                // previous cipher text block, not the previous plaintext.
                while (len >= 8)
                {
                    //read the next block of cipher text
                    storeBytes(bytes, ref dataz, newPos);

                    //keep the cipher text for the next block
                    Block lvect2 = dataz;

                    //decrypt the block
                    DecryptBlock(ref dataz);

                    //xor with the previous cipher text
                    dataz.XorWith(lvect);

                    //put the bytes back into the plain text
                    lvect = lvect2;
                    // The plaintext overwrites the cipher text in place. The next block still gets
                    // the right chaining value because lvect2 was copied before this write.
                    restoreBytes(dataz, bytes, newPos);

                    //next pos
                    newPos += 8;
                    // As in EncryptBytes, a trailing partial block of len % 8 bytes is left
                    // untouched.
                    len -= 8;
                }
            }
        }

        /// <summary>
        /// Right to left decryption
        /// </summary>
        /// <param name="e">Data (64 bits long)</param>
        private void DecryptBlock(ref Block e)
        {
            // Runs the steps of EncryptBlock backwards, using sub-keys 17 down to 0. EncryptBlock
            // writes its halves crossed, and reading Left into tempR here lines them up again.
            // Tracing it, tempR ^ subKeys[17] restores the value EncryptBlock held before its last
            // XOR, and each following line undoes one earlier line, ending with the original Left
            // and Right.
            uint tempR = e.Left;
            uint tempL = e.Right;

            tempR = tempR ^ subKeys[17];
            // Each line XORs the same Feistel value and sub-key that the matching encryption line
            // added, which cancels it because x ^ y ^ y = x.
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[16]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[15]);
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[14]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[13]);
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[12]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[11]);
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[10]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[9]);
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[8]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[7]);
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[6]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[5]);
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[4]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[3]);
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[2]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[1]);
            tempL = tempL ^ subKeys[0];

            e.Left = tempL;
            e.Right = tempR;
        }

        /// <summary>
        /// Keeps bits 0..7. Feistel uses it to get S-box indexes in 0..255, and restoreBytes uses
        /// it to pick one output byte. For example, 0x12345678 gives 0x78.
        /// </summary>
        private byte LowByte(uint i)
        {
            return (byte)(i & 0xFF);
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Right to left encryption
        /// </summary>
        /// <param name="e">Data (64 bits long)</param>
        public void EncryptBlock(ref Block e)
        {
            // Sixteen rounds alternate between the two halves. Each round XORs one half with
            // Feistel of the other half and with one of sub-keys 1..16. subKeys[0] is XORed in
            // before the rounds and subKeys[17] after them. The constructor also calls this method
            // while subKeys and sBoxes are still being replaced.
            uint tempR = e.Left;
            uint tempL = e.Right;

            tempR = tempR ^ subKeys[0];
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[1]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[2]);
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[3]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[4]);
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[5]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[6]);
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[7]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[8]);
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[9]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[10]);
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[11]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[12]);
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[13]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[14]);
            tempL = tempL ^ (Feistel(tempR) ^ subKeys[15]);
            tempR = tempR ^ (Feistel(tempL) ^ subKeys[16]);
            tempL = tempL ^ subKeys[17];

            // The halves are written crossed: the value that started from e.Left ends in e.Right,
            // and the other way round. DecryptBlock depends on this layout when it reads them
            // back.
            e.Left = tempL;
            e.Right = tempR;
        }

        /// <summary>
        /// Splits x into four bytes, most significant first, and looks each one up in its own
        /// S-box. C# binds + tighter than ^, so the result is ((S0[a] + S1[b]) ^ S2[c]) + S3[d],
        /// with the additions wrapping modulo 2^32 in the default unchecked context. For example, x
        /// = 0x12345678 uses S0[0x12], S1[0x34], S2[0x56] and S3[0x78].
        /// </summary>
        private uint Feistel(uint x)
        {
            return (sBoxes[0][LowByte(x >> 24)] + sBoxes[1][LowByte(x >> 16)] ^ sBoxes[2][LowByte(x >> 8)]) + sBoxes[3][LowByte(x)];
        }

        /// <summary>
        /// Packs bytes[pos..pos+7] big-endian: the first four bytes form Left and the next four
        /// form Right, with the earliest byte in the top 8 bits. For example, bytes 01 02 03 04 05
        /// 06 07 08 give Left = 0x01020304 and Right = 0x05060708. There must be at least 8 bytes
        /// from pos, or the array access throws.
        /// </summary>
        private void storeBytes(byte[] bytes, ref Block dataz, uint pos)
        {
            // Each half is cleared first because dataz still holds the previous block and the new
            // bytes are merged in with |=.
            dataz.Left = 0;
            uint temp = bytes[pos];
            temp <<= 24;
            dataz.Left |= temp;
            temp = bytes[pos + 1];
            temp <<= 16;
            dataz.Left |= temp;
            temp = bytes[pos + 2];
            temp <<= 8;
            dataz.Left |= temp;
            temp = bytes[pos + 3];
            dataz.Left |= temp;
            dataz.Right = 0;
            temp = bytes[pos + 4];
            temp <<= 24;
            dataz.Right |= temp;
            temp = bytes[pos + 5];
            temp <<= 16;
            dataz.Right |= temp;
            temp = bytes[pos + 6];
            temp <<= 8;
            dataz.Right |= temp;
            temp = bytes[pos + 7];
            dataz.Right |= temp;
        }

        /// <summary>
        /// Reverses storeBytes: Right goes to bytes[pos+4..pos+7] and Left to bytes[pos..pos+3],
        /// most significant byte first. So a store followed by a restore of the same block leaves
        /// the array unchanged. dataz is passed by value, so nothing here alters the caller's
        /// block.
        /// </summary>
        private void restoreBytes(Block dataz, byte[] bytes, uint pos)
        {
            uint temp = dataz.Right;
            bytes[pos + 7] = LowByte(temp);
            temp = dataz.Right >> 8;
            bytes[pos + 6] = LowByte(temp);
            temp = dataz.Right >> 16;
            bytes[pos + 5] = LowByte(temp);
            temp = dataz.Right >> 24;
            bytes[pos + 4] = LowByte(temp);
            temp = dataz.Left;
            bytes[pos + 3] = LowByte(temp);
            temp = dataz.Left >> 8;
            bytes[pos + 2] = LowByte(temp);
            temp = dataz.Left >> 16;
            bytes[pos + 1] = LowByte(temp);
            temp = dataz.Left >> 24;
            bytes[pos] = LowByte(temp);
        }
        #endregion
        #region Variables

        //initial sub-key (18 x 32 bit) values
        readonly static uint[] InitialSubKeys = { 1978386830u, 2168622874u, 109178200u,
		1004244941u, 4104509881u, 2665914253u, 1516807238u, 2572891575u,
		3848631833u, 660269989u, 2906785963u, 3926880514u, 1459805499u,
		876993677u, 2005881425u, 3406799493u, 3369198029u, 683251888u};

        /// <summary>
        /// Holds one row of starting values per S-box. The constructor copies each row into sBoxes
        /// before the key schedule runs and only reads these static arrays.
        /// </summary>
        readonly static uint[][] InitialSBoxes =
		{
			new uint[] {3147005532u, 3891186563u, 856158565u, 2024629801u, 3578777162u, 4263173294u, 4014306904u, 10563749u,
			1261211618u, 3183866406u, 63592762u, 561925536u, 1057326759u, 2517893315u, 1637577877u, 4021071885u,
			1884046077u, 2540321620u, 4166609242u, 3488603264u, 884618807u, 1102582492u, 1218039372u, 2421322391u,
			1740319382u, 3935443018u, 1552420410u, 4238244809u, 3028594687u, 1707663420u, 4159407020u, 1714855108u,
			2118160678u, 3155821250u, 1275550543u, 1519888433u, 2032171687u, 1882449272u, 172946798u, 559712605u,
			2337256227u, 1409300935u, 3664326638u, 602320936u, 2626748437u, 2944748821u, 3907164095u, 2293322723u,
			3233921405u, 459104623u, 1296186804u, 2254681671u, 2510763567u, 1569640022u, 3652524267u, 1340776254u,
			906326155u, 3219824191u, 1418365570u, 875859554u, 3227380535u, 2638206450u, 3196448887u, 2370850901u,
			3074014675u, 2907920953u, 2888261341u, 1609893975u, 1883915071u, 1698947810u, 3447043947u, 2572505817u,
			756684493u, 1818465794u, 1111066181u, 914149930u, 4264623479u, 2962464318u, 3140308379u, 2619507170u,
			723833041u, 3062472145u, 1950906679u, 3733031728u, 3687453159u, 659310949u, 1635461668u, 912767904u,
			2624797364u, 3746840531u, 1038831480u, 3587960341u, 2360710358u, 2344594259u, 1987342802u, 2767191171u,
			3966086680u, 4026786423u, 2201654107u, 406504970u, 1780095868u, 3344625353u, 4080681524u, 405606704u,
			2699096891u, 3907074408u, 3028055870u, 2758352619u, 3120586146u, 947203464u, 2854936878u, 3513379274u,
			4156549706u, 4006098451u, 14153471u, 229525928u, 3131111075u, 2440922559u, 2789560148u, 2100975458u,
			1030550143u, 889203360u, 2307557582u, 2010954515u, 989274138u, 215864183u, 2579151470u, 297953376u,
			2866858766u, 1181107650u, 3713318483u, 3061084925u, 3496698558u, 540695135u, 3211887605u, 265827972u,
			3214266016u, 1730629843u, 564325306u, 2206562137u, 3381919456u, 4267891380u, 224043907u, 4087899586u,
			1408790075u, 280976100u, 2804718650u, 2791825043u, 352030171u, 1925694927u, 1751024827u, 2096269106u,
			582203342u, 1796996984u, 1742373587u, 2125228841u, 3946495061u, 1063867551u, 4216147186u, 1688544820u,
			2872514854u, 477209851u, 122114738u, 1458885289u, 1083487003u, 907517637u, 683584299u, 342909831u,
			623560056u, 580284985u, 397008973u, 2988996965u, 2423799049u, 3913058909u, 2224384284u, 1566552484u,
			868976402u, 2175388678u, 2074594938u, 3613502412u, 203651130u, 650779124u, 934134439u, 3558624115u,
			151191503u, 1073603441u, 1132248091u, 766247545u, 1138485958u, 2589179026u, 546431463u, 1038001368u,
			2206342693u, 1091306792u, 1065572104u, 3988896764u, 1883757254u, 255738283u, 2206201910u, 3141229561u,
			3117989044u, 2749891986u, 1105804230u, 3439454917u, 4259488940u, 1800549049u, 4274664261u, 1594482618u,
			1329616192u, 2786962187u, 2454850449u, 912423018u, 2908303227u, 3204027423u, 316845399u, 4011647411u,
			2334427250u, 964699849u, 3355511103u, 2726487610u, 971108439u, 3991122261u, 1249489596u, 2080814048u,
			363455790u, 3686573913u, 1299612427u, 690363247u, 2315030714u, 505696725u, 3623012092u, 4136618214u,
			1056768250u, 3812114635u, 1710322755u, 6408838u, 3492913486u, 2597713779u, 4194637459u, 1589458543u,
			635336590u, 1319582794u, 1884941565u, 1162666391u, 290390169u, 1008504542u, 345786054u, 1199945325u,
			3693158247u, 356888169u, 1165754464u, 2818755952u, 2122713748u, 4249555007u, 1760539529u, 1510835767u},
			new uint[] {3306959943u, 1898266631u, 1407934638u, 2182834130u, 637404628u, 3296364562u, 3793385394u, 1480565690u,
			307891560u, 1136722275u, 474973672u, 2584827812u, 3818135082u, 1990449078u, 8684524u, 1937523773u,
			1604448456u, 2694624437u, 3989287289u, 770828090u, 2171559036u, 1656603345u, 2458417u, 2268080365u,
			3496234673u, 465348837u, 1633067981u, 2027344699u, 1140789425u, 1724219200u, 4154066728u, 615875152u,
			3154190790u, 2703011629u, 819980853u, 470831520u, 2623306636u, 4219528457u, 743905596u, 4184049621u,
			3052319191u, 429356054u, 2894153062u, 433483812u, 1936251091u, 3819788881u, 4034471778u, 1341269080u,
			1138048844u, 666054231u, 1104528297u, 201810282u, 4088558392u, 851789485u, 4068851328u, 1852695727u,
			933619788u, 1258284014u, 1334238124u, 2212726613u, 580800035u, 2886086921u, 3505356282u, 4116739755u,
			1892745855u, 1132981908u, 1569505621u, 4122477170u, 3536220354u, 2842713457u, 4251603679u, 614728579u,
			645175949u, 3562620372u, 1151236756u, 2810663905u, 2189740992u, 3291742557u, 2698515735u, 2628612096u,
			400374081u, 3457611518u, 2580489561u, 3826851470u, 3452851762u, 2549832201u, 1320451377u, 2968852294u,
			3646548234u, 1027330325u, 1957110678u, 113542500u, 1860838962u, 1447102766u, 3173624058u, 2997046306u,
			3978703680u, 475199607u, 3638528720u, 3051240754u, 193026765u, 467975098u, 274159227u, 3249891347u,
			205202925u, 1766130688u, 1535721457u, 3145442869u, 3025140635u, 2501658215u, 2068125338u, 3005888141u,
			113136006u, 668053697u, 2436709846u, 1461611458u, 3627682843u, 114181553u, 1718319489u, 834387503u,
			1245514517u, 2187324112u, 3819545807u, 1071250615u, 2181362502u, 1335771605u, 2671568101u, 799907463u,
			1504101255u, 3620434328u, 3627789319u, 1618828003u, 1558894092u, 763700185u, 3622992627u, 2448679129u,
			3258672811u, 1739713954u, 44227595u, 3713137261u, 710526876u, 3750615320u, 3016465387u, 3970912830u,
			953549646u, 1036105310u, 3550641699u, 1901227510u, 2913727291u, 817546815u, 3271937473u, 2041277596u,
			3373972383u, 1888586916u, 3574042209u, 316346340u, 4044850057u, 681858062u, 3433514387u, 906641045u,
			1840610983u, 985700100u, 3334231291u, 4230964289u, 3374590989u, 156155167u, 2949485950u, 917970798u,
			2204330239u, 3429925928u, 4055166918u, 3308142840u, 2697482860u, 1611977925u, 2593091777u, 2663485119u,
			3011444318u, 3829505028u, 1610219036u, 3128763996u, 4029693277u, 1746398172u, 708690989u, 1480535316u,
			2499762573u, 3894789604u, 2950846275u, 1928853589u, 3439346997u, 3506342740u, 3423585389u, 2065413077u,
			3026792144u, 2901015682u, 3564730509u, 2109926082u, 3758643671u, 1030205950u, 2988818418u, 1362591170u,
			215194993u, 278480640u, 3089651424u, 1942114256u, 1329636705u, 2639362174u, 3825774613u, 3093301874u,
			3715622922u, 2638023946u, 1070136308u, 72751407u, 4094968595u, 517553637u, 626016848u, 3538147191u,
			2984295132u, 2437362051u, 650958711u, 822348431u, 3204470644u, 3443697343u, 1898715882u, 2680508818u,
			1496042584u, 647422495u, 722546174u, 1833419921u, 2242072258u, 3672669082u, 2445027118u, 1113767457u,
			1937905122u, 696649223u, 4281161791u, 2918383929u, 1973057993u, 2778787134u, 3411373202u, 393878119u,
			567561779u, 3968711640u, 4015211378u, 3194650716u, 283520083u, 1722418125u, 2882215185u, 1629297468u,
			1281592237u, 583762422u, 2686471059u, 310149428u, 3801176679u, 1592541466u, 2169186205u, 849864037u},
			new uint[] {3498070248u, 2829702140u, 717077035u, 3701534541u, 1517698237u, 2768902041u, 729674982u, 3643972934u,
			2913681736u, 2398469099u, 2768427911u, 1704597767u, 2387733780u, 3576986194u, 4049481746u, 1322363539u,
			1293158894u, 2637449186u, 2176637192u, 1489276685u, 2416670097u, 3121651824u, 2416134113u, 4101556124u,
			1629317486u, 2805115309u, 2707870747u, 655673836u, 4203517228u, 1996602616u, 214848957u, 3449027050u,
			2950959555u, 1149078464u, 4229515622u, 171390611u, 3410448698u, 2302382207u, 3262947913u, 2713864531u,
			4275994638u, 2329490757u, 2746368907u, 814016395u, 4202461750u, 1129626102u, 820808655u, 3292026339u,
			1642874260u, 2627346732u, 3352533541u, 4138500410u, 2998901615u, 357074267u, 3149313224u, 2203472547u,
			889708667u, 3088659709u, 3170081301u, 4079632790u, 2394869895u, 3252508025u, 1852084265u, 2400501154u,
			3489842094u, 1350850968u, 3174014421u, 2808945124u, 4047935669u, 2640547135u, 341495190u, 406999809u,
			2454490469u, 397304899u, 3358657510u, 1389734173u, 3521143459u, 4128679229u, 3798026067u, 3148464413u,
			372173285u, 3378179860u, 1497760665u, 2343156480u, 1072671762u, 2470735361u, 3025156864u, 2828344487u,
			3227418720u, 95332360u, 2489296751u, 2191502464u, 1274203714u, 424616908u, 3688543778u, 1151294372u,
			373268520u, 3129593910u, 2886395477u, 1432754212u, 1491731475u, 2595798162u, 2712441318u, 1586026926u,
			1259928493u, 358140022u, 117343557u, 2849881612u, 2181974888u, 982813281u, 3526857192u, 582423653u,
			3721113029u, 1146546029u, 3104823166u, 3715777656u, 1041687681u, 4075200725u, 1615017334u, 679112430u,
			664256534u, 1890394188u, 2174630716u, 2686660330u, 3733742728u, 1163379580u, 3685370058u, 1816889518u,
			3452330507u, 2834342669u, 274161780u, 488795400u, 1276348801u, 2941244338u, 3451448563u, 330967751u,
			1314469397u, 1339787669u, 209303728u, 4116489922u, 864004354u, 2900153658u, 3539789712u, 3713206518u,
			2312330217u, 2641491301u, 43624974u, 841723352u, 4146489050u, 1661934636u, 1294268547u, 1726127949u,
			3580917029u, 3502995287u, 2305052900u, 3225894670u, 2894844151u, 280992183u, 1900871713u, 3335990609u,
			4072139961u, 207725803u, 1194980101u, 2898680569u, 1866455659u, 684614296u, 330046994u, 191265971u,
			2853703872u, 3261924055u, 2879149381u, 3666333620u, 2420927550u, 3425617749u, 2799959720u, 767529767u,
			2264725133u, 1842693300u, 2359366777u, 1075823243u, 2247724947u, 1950015966u, 3866725073u, 2057613932u,
			2854897578u, 597082208u, 3875555723u, 2408860421u, 2233559032u, 53755025u, 174320232u, 3519428550u,
			3239735020u, 562005933u, 2928129519u, 4170609389u, 3869533926u, 2846875381u, 2864241782u, 768490053u,
			2123667770u, 3664769255u, 674498889u, 4237191336u, 1396846702u, 2669572984u, 2000245019u, 2802062532u,
			2743978171u, 3273707862u, 1771340668u, 2250667668u, 2657487082u, 338647708u, 1670408089u, 4261521826u,
			390884296u, 1612261343u, 1756359431u, 3498646056u, 2051169597u, 2336649106u, 3259257409u, 23206686u,
			3187364768u, 1252684027u, 3370404879u, 2099450380u, 1620682755u, 794545148u, 1867605153u, 1733070879u,
			1557011586u, 4061960222u, 2236199096u, 3356264317u, 2365365615u, 100399635u, 3571401610u, 1409057728u,
			3263112305u, 3771412679u, 1458167251u, 2149773274u, 3873805326u, 2511662428u, 918800628u, 1313820945u,
			3677233472u, 533403147u, 1961852123u, 51176963u, 2404138512u, 2994942223u, 1212301123u, 1520740093u},
			new uint[] {816384367u, 536270713u, 524054235u, 2507004167u, 783263520u, 1652618108u, 1355615442u, 2648336631u,
			3444024029u, 527378445u, 976377857u, 893272555u, 3660780902u, 278734114u, 4194802084u, 1494422193u,
			1343117980u, 1034897448u, 1459000967u, 2109618062u, 2482675127u, 526747423u, 417061212u, 3142185945u,
			2976235845u, 3019351189u, 1691288410u, 585824629u, 1754257536u, 1262477353u, 456540967u, 1286249900u,
			1074890543u, 1132103203u, 2288095157u, 326899830u, 2451745046u, 1309340526u, 603916588u, 3494852730u,
			3746011712u, 973348155u, 333960437u, 2039229034u, 1347181264u, 2213679685u, 4188683135u, 4223417007u,
			2254644216u, 975267861u, 1155904128u, 2255333092u, 3879086379u, 2574625418u, 4207027930u, 3647033763u,
			21165448u, 1129511049u, 558294918u, 1726432119u, 2536733091u, 3913884510u, 3096014890u, 1961874046u,
			3439558061u, 578741100u, 3561731306u, 1819452106u, 936405536u, 716595056u, 3972896498u, 502446177u,
			1035013502u, 2346726095u, 3424660349u, 3854483103u, 2345780665u, 2449485544u, 3620134803u, 3517808780u,
			2290122915u, 406805771u, 351326175u, 3646002181u, 336547892u, 2871462623u, 3050944763u, 2564115155u,
			1529615263u, 1925313029u, 2160993708u, 3718904042u, 2893114034u, 2833106718u, 3393000445u, 4242200400u,
			2538655189u, 475012923u, 2377817639u, 4194334911u, 2298297062u, 122149470u, 862647910u, 934735585u,
			2020756728u, 2473907174u, 2419576414u, 836146441u, 61540612u, 349355488u, 455365443u, 3341209624u,
			1529089436u, 3278764454u, 1615055505u, 2673916683u, 3325163254u, 4285186913u, 3223106038u, 605513385u,
			2159228447u, 2323849335u, 3525120083u, 2875099376u, 2812769249u, 3042722458u, 539854849u, 2562027105u,
			1890160062u, 1150615110u, 2741372800u, 1950977504u, 479638293u, 3602407374u, 1139774541u, 3262526612u,
			2600240117u, 1650163862u, 1881730000u, 700636874u, 4167242679u, 2187660772u, 2814158079u, 4263064349u,
			3155842629u, 1146011430u, 1993472752u, 1927034423u, 2693700293u, 1503076508u, 3307103059u, 1593866429u,
			1421018537u, 1183406818u, 2620964902u, 3463401331u, 1476623787u, 2612613864u, 961891020u, 1624268619u,
			1188405630u, 3202816842u, 910579611u, 3369198837u, 4184634861u, 3547466685u, 3455395986u, 83803578u,
			2503888483u, 1949087186u, 1909905817u, 1513242471u, 2035488707u, 1759418489u, 3314259424u, 3704145983u,
			4011032788u, 1268208458u, 3253683613u, 1837404058u, 2058404688u, 1837660797u, 3095408389u, 2986065081u,
			4051941823u, 4158434792u, 3598521757u, 1968470290u, 3850130731u, 2628506585u, 87474529u, 1719915337u,
			2097670938u, 3243038026u, 1698796381u, 1304807285u, 4279518460u, 613168674u, 2302539325u, 3226053724u,
			3885718306u, 2047528337u, 1685458689u, 2496915713u, 1656406743u, 3186807881u, 2991653200u, 4121623768u,
			925697863u, 3171840889u, 2264496457u, 714694735u, 3300925476u, 1055934638u, 2724581751u, 856030726u,
			3644565073u, 2710372642u, 1619761389u, 2675135615u, 1873905876u, 4139732351u, 3629422614u, 1611779345u,
			1467072966u, 3571027818u, 1245978721u, 2263652342u, 609034197u, 3416087431u, 3560571486u, 2775649800u,
			3581007852u, 55385489u, 3725551388u, 3220553221u, 3595736267u, 2097775305u, 197875171u, 3690751682u,
			2223540572u, 3283015636u, 994972039u, 409029461u, 299351072u, 178914201u, 2764634354u, 573190865u,
			3346877280u, 961905124u, 3992533863u, 1605404576u, 2184969969u, 4281390050u, 1082695953u, 357144789u},
		};
        
        /// <summary>
        /// Chaining value for the first block. The constructor replaces this zero initializer with
        /// (mode value, 0), and it is never changed afterwards. Every EncryptBytes call starts its
        /// chain from this same value, so encrypting the same bytes twice with one engine gives the
        /// same cipher text.
        /// </summary>
        private readonly Block initVector = new Block(0,0);

        /// <summary>
        /// Holds 18 sub-keys, and all of indexes 0..17 are used by EncryptBlock and DecryptBlock.
        /// They are loaded from InitialSubKeys, mixed with the key and then fully replaced during
        /// construction.
        /// </summary>
        private readonly uint[] subKeys = new uint[18];

        /// <summary>
        /// Four S-boxes of 256 words each, indexed by one byte of the input in Feistel. They are
        /// written only in the constructor.
        /// </summary>
        private readonly uint[][] sBoxes = new uint[][] 
        {
            new uint[256], 
            new uint[256], 
            new uint[256],
            new uint[256]
        };

        #endregion
    }

    /// <summary>
    /// Struct for storing unsigned int values in 'pairs'.
    /// Integers (signed and unsigned) are 4 bytes in length.
    /// </summary>
    public struct Block
    {
        #region Constructors

        /// <summary>
        /// When filled by storeBytes, Left holds the first four bytes of a block and Right the last
        /// four. The fields are internal so the cipher code can set and read them directly.
        /// </summary>
        internal uint Left;
        internal uint Right;

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="copy">Bit value (64 bits long)</param>
        public Block(Block copy)
        {
            // Gives the same result as plain assignment, because Block is a struct. Starting a
            // chain with new Block(initVector) therefore leaves initVector itself untouched.
            Left = copy.Left;
            Right = copy.Right;
        }

        /// <summary>
        /// Customized constructor
        /// </summary>
        /// <param name="left">Left 32 bit data</param>
        /// <param name="right">Right 32 bit data</param>
        public Block(uint left, uint right)
        {
            Left = left;
            Right = right;
        }
        #endregion
        #region Methods

        /// <summary>
        /// XOR with another block
        /// </summary>
        /// <param name="other">The value to xor</param>
        public void XorWith(Block other)
        {
            // Changes this block in place. Because Block is a struct, calling it on a local
            // variable changes only that variable, not any copies taken earlier.
            Left ^= other.Left;
            Right ^= other.Right;
        }
        #endregion
    }

    /// <summary>
    /// Holds a key together with a user and a host.
    /// </summary>
    class ConnectionInfo
    {
        /// <summary>
        /// The three values are set once in the constructor and exposed only through getters, so an
        /// instance never changes. No checks are made, so nulls are stored as given.
        /// </summary>
        private readonly string _key;
        private readonly string _user;
        private readonly string _host;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="user">User</param>
        /// <param name="host">Host</param>
        public ConnectionInfo(string key, string user, string host)
        {
            _key = key; //Encryption key
            _user = user; //User
            _host = host; //Host
        }

        /// <summary>
        /// Key
        /// </summary>
        public string Key => _key;

        /// <summary>
        /// User
        /// </summary>
        public string User => _user;

        /// <summary>
        /// Host
        /// </summary>
        public string Host => _host;
    }
}
