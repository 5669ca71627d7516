/*
 * Holds what is needed to draw motion vectors: a white one-pixel pen, a raw byte buffer, a target
 * Graphics, cell sizes and a Mutex.
 */
using System.Drawing;
using System.Threading;


namespace app_819_csharp
{
    /** motion vector data for rendering **/
    public class MVdata
    {
        public Mutex mutex;
        public Pen pen;
        public  byte[] rawMVData;
        public Graphics Canvas;
        public  int cell_width;
        public  int cell_height;

        public MVdata()
        {
            pen = new Pen(Color.White, 1);
            // The buffer length is fixed at construction; Canvas and the cell sizes stay null and
            // zero until assigned.
            rawMVData = new byte[FrameGrabber.MV_NUM_BYTES];
            mutex = new Mutex();
        }
    }
}
