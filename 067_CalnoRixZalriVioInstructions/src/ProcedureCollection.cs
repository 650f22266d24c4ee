/*
 * Keeps the user's custom procedures in memory, keyed by ProcedureId, and in Procedures.xml under
 * the PlugIns folder of InstructionFactory.PersistentFolder. The constructor reads that file
 * through DataContractSerializer. Add puts a new procedure into both the dictionary and the
 * procedures list, then rewrites the whole file from that list. The two Get methods filter the
 * loaded procedures by the bitmask in each one's AllowedEntities.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ProcedureCollection : Dictionary<string, ProcedureConfig>
    {
        /// <summary>
        /// The list that Save writes. It holds every entry read from the file, including repeated
        /// ids, while the dictionary keeps only the first entry for each ProcedureId.
        /// </summary>
        private ProcedureInfoCollection procedures;

        public ProcedureCollection()
            : base()
        {
            Init();
        }

        private void Init()
        {
            LoadBuildInProcedures();
            
            LoadCustomProcedures();

        }

        private void LoadBuildInProcedures()
        {
        }

        private void LoadCustomProcedures()
        {
            Stream Reader = null;
            // Assigned before the try, so procedures is an empty list rather than null when the
            // file is missing or ReadObject fails.
            this.procedures = new ProcedureInfoCollection();
            try
            {


                string sFolder = InstructionFactory.PersistentFolder + @"\PlugIns";

                if (false == Directory.Exists(sFolder))
                {
                    Directory.CreateDirectory(sFolder);
                }
                string sFileName = sFolder + @"\Procedures.xml";
                if (false == File.Exists(sFileName))
                {
                    // No file yet: the collection starts empty, and the folder already exists for
                    // a later Save.
                    return;
                }
                DataContractSerializer ser = new DataContractSerializer(typeof(ProcedureInfoCollection));

                Reader = new FileStream(sFileName, FileMode.Open);
                
                // The list is replaced only after ReadObject returns successfully.
                procedures = (ProcedureInfoCollection)ser.ReadObject(Reader);

                foreach (ProcedureConfig oConfig in procedures)
                {
                    AddProcedure(oConfig);
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // Runs on the early return and after errors too, so the file handle is released in
                // every case.
                if (Reader != null)
                {
                    Reader.Close();
                }
            }
        }

        /// <summary>
        /// Rewrites Procedures.xml from the procedures list, and FileMode.Create truncates an
        /// existing file. Exceptions are caught and discarded, so the caller is not told when a
        /// save fails.
        /// </summary>
        public void Save()
        {
            Stream Writer = null;
            try
            {
                string sFolder = InstructionFactory.PersistentFolder + @"\PlugIns";

                if (false == Directory.Exists(sFolder))
                {
                    Directory.CreateDirectory(sFolder);
                }

                string sFileName = sFolder + @"\Procedures.xml";
                DataContractSerializer ser = new DataContractSerializer(typeof(ProcedureInfoCollection));

                Writer = new FileStream(sFileName, FileMode.Create);
                ser.WriteObject(Writer, procedures);
            }

            catch (Exception)
            {

            }
            finally
            {
                if (Writer != null)
                {
                    Writer.Close();
                }
            }
        }

        /// <summary>
        /// Returns false for an empty ProcedureId or an id already present. It calls base.Add to
        /// reach Dictionary.Add rather than the Add overload below.
        /// </summary>
        bool AddProcedure(ProcedureConfig oConfig)
        {
            if (false == string.IsNullOrEmpty(oConfig.ProcedureId) )
            {
                if (false == this.ContainsKey(oConfig.ProcedureId))
                {
                    base.Add(oConfig.ProcedureId, oConfig);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Lists and saves the procedure only when AddProcedure accepts it, so a rejected duplicate
        /// is neither listed nor written.
        /// </summary>
        public void Add(ProcedureConfig oConfig)
        {
            if (AddProcedure(oConfig))
            {
                this.procedures.Add(oConfig);
                Save();
            }
        }

        /// <summary>
        /// Keeps procedures whose AllowedEntities contain every bit of type: type 5 matches a mask
        /// of 7 but not 4. A type of 0 returns an empty list instead of matching everything.
        /// </summary>
        public List<ProcedureConfig> GetProceduresByEntity(uint type)
        {
            List<ProcedureConfig> lstResult = new List<ProcedureConfig>() ;

            if (type == 0)
            {
                return lstResult;
            }

            foreach (ProcedureConfig procedure in this.Values)
            {
                if ((procedure.AllowedEntities & type) == type)
                {
                    lstResult.Add(procedure);
                }
            }

            return lstResult;
        }

        /// <summary>
        /// Keeps procedures that share at least one bit with filter: filter 5 matches masks 4 and 1
        /// but not 2. A filter of 0 returns an empty list.
        /// </summary>
        public List<ProcedureConfig> GetProcedures(uint filter)
        {
            List<ProcedureConfig> lstResult = new List<ProcedureConfig>();

            if (filter == 0)
            {
                return lstResult;
            }

            foreach (ProcedureConfig procedure in this.Values)
            {
                if ((procedure.AllowedEntities & filter) > 0)
                {
                    lstResult.Add(procedure);
                }
            }

            return lstResult;
        }
        
    }

}
