/*
 * Computes MD5-based integrity fingerprints of files and buffers, written as text in a custom
 * base-32 alphabet, and writes or checks one-line manifest files holding them. Hashes come from
 * CalculHashFile or CalculHashBuf, which pass each MD5 byte through IntToBin, then BinToBase32
 * (which uses BinToInt), giving two characters per byte. Multi-file fingerprints first write a
 * temporary file (raw concatenation, or one hash line per file) and then hash that file. Failures
 * are rethrown as plain Exception objects whose message names the method and carries only the
 * original message.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Quatevia.ControlIntegrite
{
		/// <summary>
		/// Class ControlIntegrite. Calcul des hashs de control d'intégrité de fichier, mise à jour des fichiers de manifeste
		/// de vérification d'intégrité des fichiers, etc.
		/// </summary>
		public class ControlIntegrite
		{

		/// <summary>
		/// Alphabet for 5-bit groups: indexes 0-9 map to digits and 10-31 to letters A to V, so
		/// every value five binary digits can hold has an entry.
		/// </summary>
		private static char[] tabCorIntBase32= new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
																		'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K',
																		'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V'};

		// Calcul un hash global à partir d'un ensemble de fichiers (concaténation des données copiées dans un
		// fichier temporaire )
		public static string CalculHashFiles(string[] sFilesPath){
				// An empty list yields the empty string rather than the hash of empty content.
				if(sFilesPath.Length==0) return "";

				System.CodeDom.Compiler.TempFileCollection objTempDir=null;
				FileStream objFileDes=null;
				FileStream objFileOri=null;

    try
    {
			// Création du dossier temporaire
			objTempDir = new System.CodeDom.Compiler.TempFileCollection();
			// Registering the temp file with keepFile false lets Delete in the finally block
			// remove it whether hashing succeeds or fails.
			objTempDir.AddFile(objTempDir.BasePath + @"~ctlint.tmp", false);

			// Création du fichier temporaire ou va être placé le résultat de la concaténation
			objFileDes=new FileStream(objTempDir.BasePath + @"~ctlint.tmp",FileMode.Create);

  		  // Files are appended in array order with no marker between them, so the same files in
  		  // another order give another hash.
  		  for(int i=0; i<sFilesPath.Length; i++){

		      objFileOri=null;

          try
          {
		         objFileOri=new FileStream(sFilesPath[i],FileMode.Open,FileAccess.Read);
					
             // Each file is read whole into memory, and its length is cast to int, so the buffer
             // size is bounded by the int range.
             byte[] ABytes=new byte[objFileOri.Length];

             objFileOri.Read(ABytes,0,(int)((long)objFileOri.Length));
					
             objFileDes.Write(ABytes,0,(int)(long)objFileOri.Length);
					
					 objFileDes.Flush();
		      }
          finally
          {
			      if (objFileOri!=null)
            {
				      objFileOri.Close();
			      }
		      }

		   }

		   // The destination must be closed before CalculHashFile reopens the same path for
		   // reading.
		   objFileDes.Close();

		   return CalculHashFile(objTempDir.BasePath + @"~ctlint.tmp");

		}
    catch(Exception e)
    {
			throw new Exception("Erreur - ControlIntegrite - CalculHashFiles " + e.Message);
		}
    finally
    {
			if (objFileDes != null) objFileDes.Close();
			if (objFileOri != null) objFileOri.Close();
			if (objTempDir != null) objTempDir.Delete();
		}

		}

		public static string CalculHashFile(string sFilePath){
		FileStream objFile=null;

    try
    {
			objFile=new FileStream(sFilePath ,FileMode.Open,FileAccess.Read);
					
			StringBuilder sb=new StringBuilder();
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] btValTab=md5.ComputeHash(objFile);
		
			for(int iCmp=0;iCmp<btValTab.Length;iCmp++){				
		      // Each MD5 byte becomes ten binary digits and then two characters. For example, 255
		      // gives "0011111111", split as 00111 (7) and 11111 (V), so "7V", while 5 gives "05".
		      // The 16-byte MD5 therefore yields 32 characters.
		      sb.Append(BinToBase32(IntToBin(Convert.ToInt32(btValTab[iCmp]),10)));
			}

		  return sb.ToString();

		}
    catch(Exception e)
    {
			throw new Exception("Erreur - ControlIntegrite - CalculHashFile " + e.Message);
		}
    finally
    {
			if (objFile != null) objFile.Close();
		}

		}

		/// <summary>
		/// Fonction de calcul de hash de control d'un buffer
		/// </summary>
		/// <param name="aTable">Buffer pour lequel on veut le hash de control</param>
		/// <returns>Retourne le hash sous forme de chaine de caractères</returns>
		public static string CalculHashBuf(byte[] aTable){

    try
    {
			StringBuilder sb=new StringBuilder();
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			// Uses the same encoding as CalculHashFile, so a buffer and a file with identical
			// bytes give the same string.
			byte[] btValTab=md5.ComputeHash(aTable);
		
			for(int iCmp=0;iCmp<btValTab.Length;iCmp++){				
				sb.Append(BinToBase32(IntToBin(Convert.ToInt32(btValTab[iCmp]),10)));
			}

		  return sb.ToString();
		}
		catch(Exception e){
			throw new Exception("Erreur - ControlIntegrite - CalculHashBuf " + e.Message);
		}
		
	  }

		public static string BinToBase32(string sValue){

    try
    {
			int iTaillBase32;
			
      StringBuilder sb=new StringBuilder();
			string sValBase32="";
			
			iTaillBase32=sValue.Length;

			// Rounds the length up to the next multiple of five, so a 7-digit input becomes 10
			// digits and 2 characters; padding on the left keeps the numeric value.
			if(iTaillBase32%5!=0) iTaillBase32=(iTaillBase32/5+1)*5;
			
      sValBase32=sValue.PadLeft(iTaillBase32,'0');

		  for(int iCmp=0; iCmp < iTaillBase32/5; iCmp++)
		  {
         sb.Append(tabCorIntBase32[BinToInt(sValBase32.Substring(5*iCmp,5))]);
      }

		  return sb.ToString();
	
		}
		catch(Exception e){
		 throw new Exception("Erreur - ControlIntegrite - BinToBase32 " + e.Message);
		}
			
	  }

	  public static int BinToInt(string sValue){
			int iRetour = 0;

    try
    {

      for(int iCmp=0; iCmp<sValue.Length; iCmp++){
				// Accumulates binary digits left to right, so "00101" gives 0, 0, 1, 2, 5. A
				// character that is not a digit makes Convert throw.
				iRetour = Convert.ToInt32( sValue.Substring(iCmp,1)) + 2*iRetour; 
		  }
		  return iRetour;
		}
		catch(Exception e){
			throw new Exception("Erreur - ControlIntegrite - BinToInt " + e.Message);
		}

	  }

	  public static string IntToBin(int iValue,int iNbDigit){
		try
    {
			// For 0 or 1 the digit is padded to the remaining width, and each recursive step
			// lowers the width by one, so the result is exactly iNbDigit digits when the value
			// fits. For example, (5,10) pads 1 to 8 digits, then appends "0" and "1", giving
			// "0000000101".
			if((iValue/2) == 0) return Convert.ToString(iValue%2).PadLeft(iNbDigit,'0');
					
			return IntToBin(iValue/2,iNbDigit-1) + Convert.ToString(iValue%2);

		}
		catch(Exception e){
			throw new Exception("Erreur - ControlIntegrite - IntToBin " + e.Message);
		}
	  }

		public static string CalculVersion(string[] saLstFic){

		 StreamWriter objSW=null;
		 System.CodeDom.Compiler.TempFileCollection objTempDir=null;

    try
    {
			objTempDir = new System.CodeDom.Compiler.TempFileCollection();

			objTempDir.AddFile(objTempDir.BasePath + @"~signver.tmp",false);

			// With Encoding.UTF8 the writer emits a byte-order mark, and WriteLine adds line
			// terminators; both are hashed, so the result differs from hashing the joined hash
			// strings.
			objSW = new StreamWriter( objTempDir.BasePath + @"~signver.tmp",false,System.Text.Encoding.UTF8);

			for(int iCmp=0;iCmp< saLstFic.Length;iCmp++)
			{
				// Writes one hash line per file in array order, so reordering the files changes
				// the version string.
				objSW.WriteLine(CalculHashFile(saLstFic[iCmp]));
		  }

			objSW.Close();

			return CalculHashFile(objTempDir.BasePath + @"~signver.tmp");

		}
    catch(Exception e)
    {
			throw new Exception("Erreur - ControlIntegrite - CalculVersion " + e.Message);
		}
    finally
    {
			if (objSW != null) objSW.Close();
			if (objTempDir != null) objTempDir.Delete();
		}

	  }

	  public static bool GenereManifeste(string sFilePath,string sFileManifestePath){
	  	
	  	StreamWriter SW=null;
	  	
     try
     {
		     string sSignature=CalculHashFile(sFilePath);

		     SW=new StreamWriter(sFileManifestePath);

		     // The manifest holds a single hash line, and VerifieIntegrite reads only this first
		     // line.
		     SW.WriteLine(sSignature);
					
		     return true;
		    }
		    catch(Exception e)
		    {
		    	throw new Exception("Erreur - ControlIntegrite - GenereManifeste " + e.Message);
		    }
		    finally
		    {
				   if (SW != null) SW.Close();
		    }
	  }
	  
	  public static bool GenereManifesteMulti(string[] sFilePath,string sFileManifestePath){
	  	
	  	StreamWriter SW=null;
	  	
     try
     {
		     // Uses the concatenation hash, which differs from CalculVersion for the same files.
		     string sSignature=CalculHashFiles(sFilePath);

		     SW=new StreamWriter(sFileManifestePath);

		     SW.WriteLine(sSignature);
		        
		     SW.Close();
		          	
		     return true;
		   }
		   catch(Exception e)
		   {
		  	  throw new Exception("Erreur - ControlIntegrite - GenereManifesteMulti " + e.Message);
		   }
		   finally
		   {
			    if (SW != null) SW.Close();
		   }
	  }
	  
	   public static bool VerifieIntegrite(string sFilePath,string sFileManifestePath){
		    	
		    StreamReader SR=null;
		   
     try
     {
      SR=new StreamReader(sFileManifestePath);
      
			string sManifeste=SR.ReadLine();
			
			SR.Close();
				      			      	
      // An empty manifest makes ReadLine return null, so the comparison gives false rather than an
      // error.
      return (sManifeste==CalculHashFile(sFilePath))?true:false;
      	
    }
    catch(Exception e)
    {
      throw new Exception("Erreur - ControlIntegrite - VerifieIntegrite " + e.Message);
    }
    finally
    {
			if (SR != null) SR.Close();
		}
		   	
	  }
		
	  public static bool DeleteFolder(string sFolderPath)
  	{  		

     try
     {
       // Deletes recursively, removing all files and subfolders; true is returned only when no
       // exception is thrown.
       System.IO.Directory.Delete(sFolderPath, true);
     }
     catch (System.IO.DirectoryNotFoundException dirNotFound)
     {
        throw dirNotFound;
     }
     catch (System.Security.SecurityException security)
     {
        throw security;
     }

     return true;
 		}

 		public static bool CreateFolder(string sFolderPath)
  	{  		

      try
      {
         // Also creates any missing parent folders, and a folder that already exists is not an
         // error.
         System.IO.Directory.CreateDirectory(sFolderPath);
      }
      catch (System.IO.DirectoryNotFoundException dirNotFound)
      {
         throw dirNotFound;
      }
      catch (System.Security.SecurityException security)
      {
         throw security;
      }

      return true;
 		}
 		
 }
}
